/*
 * Same screen-size constraint as EZSizeConstraint, but the height is always reduced by 80 pixels
 * afterwards.
 */
using UnityEngine;

public class EZSizeConstraintForAtticBG :EZSpriteCameraAssist 
{
	#region Fields
	
	[SerializeField]
	protected bool _horizontalScreen;
	
	[SerializeField]
	protected bool _verticalScreen;
	
	#endregion
	
	#region Methods
	
	#region MonoBehaviour
	
	protected void Start()
	{
		if (!_target.Started)
		{
			_target.Start();
		}
		
		Constrain();
	}
	
	#endregion
	
	protected void Constrain()
	{
		if (_target == null)
		{
			return;
		}
		
		Vector2 size = _target.PixelSize;
		
		if (_horizontalScreen)
		{
			size.x = Screen.width;
		}
		
		if (_verticalScreen)
		{
			size.y = Screen.height;
		}
		// Applies whether or not _verticalScreen is set, e.g. a vertical fit on a 768-high screen
		// gives 688.
		size.y = size.y-80; // get rid of the characters by adjusting heights for this bg only 
		_target.PixelSize = size;

		Debug.Log("WWWWWWWWWWWWWWWWWW " +_target.height);
		
	}
	
	#endregion
}
