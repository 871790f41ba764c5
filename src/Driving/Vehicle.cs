using UnityEngine;

public class Vehicle : MonoBehaviour
{
  // *** Specified in Editor *** 
  [SerializeField]
  protected Wheel[] _wheels;
  [SerializeField]
  protected float _wheelRotationPerSecond = 350;
  [SerializeField]
  private float _laneSwitchSpeed;

	protected PackedSprite	_sprite;
	protected Transform		  _thisTransform;

	public float LaneSwitchSpeed
	{
		get { return _laneSwitchSpeed; }
	}
	public PackedSprite Sprite
	{
		get { return _sprite; }
	}
	public Transform TheTransform
	{
		get { return _thisTransform; }
	}

  /// <summary>
	///   <para>Caching gameobject for faster gameplay.  Caches PackedSprite and Transform</para>
	/// </summary>
	private void Awake()
	{
    _thisTransform = transform;
    if( _sprite == null )
      _sprite = gameObject.GetComponent<PackedSprite>();
	}
	
  /// <summary>
  ///   <para>Standard Unity3d Destroy ().</para>
  /// </summary>
  protected virtual void OnDestroy()
  {
		// Remove Cached references to prevent memory leaks
		_thisTransform = null;
    _sprite = null;
  }

  /// <value>True to hide this instance, false if its hidden</value>
  public void Hide( bool hide )
  {
    // Hidden reads this same renderer flag, so Hide and Hidden stay consistent.
    renderer.enabled = !hide;
    
    // Unlike OnEnable and OnDisable, this loop does not skip null entries, so every wheel slot
    // must be filled.
    foreach( Wheel wheel in _wheels )
    {
      wheel.Hide( hide );
    }
  }
  
  /// <value>True if this is hidden</value>
  public bool Hidden
  {
    get { return !this.renderer.enabled; }
  }

  private void OnEnable()
  {
    foreach( Wheel wheel in _wheels )
    {
      if( wheel != null )
      {
        wheel.enabled = true;
      }
    }
  }
  private void OnDisable()
  {
    foreach( Wheel wheel in _wheels )
    {
      if( wheel != null )
      {
        wheel.enabled = false;
      }
    }
  }

  /// <summary>
  ///   <para>Standard Unity3d Update ().</para>
  /// </summary>
  private void Update()
  {
    // While hidden, including the off phases of a flash, the wheels do not spin.
    if( !this.renderer.enabled )
      return;

    //Get the wheel rotation.  Apply to all wheels
    if( _wheels.Length > 0 )
    {
      // Every wheel copies the first wheel's angle, so they stay in step. At 350 degrees per
      // second, a 0.02 s frame turns them 7 degrees.
      Vector3 angles = _wheels[ 0 ].transform.eulerAngles;
      angles.z -= Time.deltaTime * _wheelRotationPerSecond;
      foreach( Wheel wheel in _wheels )
      {
        wheel.transform.eulerAngles = angles;
      }
    }
  }

}
