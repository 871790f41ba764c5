using UnityEngine;

// The house overview camera (Camera2): turns around its pivot in 90 degree steps, as CharacterControls turns
// the character camera. Taps on the house are HouseGame's.
public class CameraControl : MonoBehaviour
{
	[SerializeField]
	protected Transform cameraPivot;

	private float _yawRotationTarget;
	private float yawRotationVelocity;

	public event BraveBexUtils.Action RotatingCamera;

	// Setting it turns the camera there at once (HouseGame matches the character camera when switching to this one).
	public float yawRotationTarget
	{
		get
		{
			return _yawRotationTarget;
		}
		set
		{
			Vector3 currentYawRotation = cameraPivot.eulerAngles; //pitch and roll we should not change, so we ignore those.
			currentYawRotation.y = value;
			cameraPivot.eulerAngles = currentYawRotation;
			_yawRotationTarget = value;
			yawRotationVelocity = 0f;
			if(RotatingCamera!=null)
				RotatingCamera();
		}
	}

	private void Awake()
	{
		_yawRotationTarget = cameraPivot.eulerAngles.y;
	}

	public void CameraRotate( float angle )
	{
		_yawRotationTarget += angle;
		if(_yawRotationTarget<0f)
			_yawRotationTarget = 360f+_yawRotationTarget;
		else if(_yawRotationTarget>=360f)
			_yawRotationTarget = -(360f-_yawRotationTarget);
		yawRotationVelocity = 0.5F;
	}

	private void LateUpdate()
	{
		Vector3 yawRotation = cameraPivot.eulerAngles; // pitch and roll should not be changed, so we ignore those.
		if(Mathf.Abs(yawRotationVelocity)>0.1){
			yawRotation.y = Mathf.SmoothDampAngle(cameraPivot.eulerAngles.y, _yawRotationTarget, ref yawRotationVelocity, 0.3F);
			if(RotatingCamera!=null)
				RotatingCamera();
		}else{
			yawRotationVelocity = 0f;
			RotatingCamera = null;
		}
		cameraPivot.eulerAngles = yawRotation;
	}
}
