/*
 * Points the target sprite at a UI camera at Awake, so subclasses can rely on it in Start.
 */
using UnityEngine;

[AddComponentMenu("MelreTor/EZSpriteCameraAssist")]
public class EZSpriteCameraAssist : MonoBehaviour
{
	[SerializeField]
	private int _uiCameraIndex = 0; // default to main, but can be overloaded	

	#region Fields
	[SerializeField]
	protected SpriteRoot _target;
	#endregion
	
	#region Methods
	
	#region MonoBehaviour
	
	/// <summary>
	/// Uses the sprite on this object when none is assigned; the UI camera at _uiCameraIndex is
	/// used when the UIManager has one there, otherwise Camera.main.
	/// </summary>
	protected void Awake()
	{
		if (_target == null)
		{
			_target = GetComponent<SpriteRoot>();
		}
		
		if (_target != null)
		{
			if (UIManager.Exists() && UIManager.instance.uiCameras[_uiCameraIndex].camera != null)
			{
				_target.RenderCamera = UIManager.instance.uiCameras[_uiCameraIndex].camera;
			}
			else
			{
				_target.RenderCamera = Camera.main;
			}
		}
	}
	
	#endregion
	
	#endregion
}
