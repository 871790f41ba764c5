using UnityEngine;
using System;

/// <summary>
///   <para>Handles the positioning and scrolling of a ScrollingSprite within a ScrollingLayer of the Driving game world or just globally.</para>
/// </summary>
public class ScrollingObject : ScrollingSprite
{
  [SerializeField]
  protected float _accelTime;
  [SerializeField]
  protected float _minSpeed;
  [SerializeField]
  protected float _maxSpeed;
  protected float _currSpeed;
  private ScrollingLayer _parentLayer;	// If set, then we are a part of a scolling layer and subjest to its movement
	private Func<float> _speedModifier;

	
	public void SetSpeedModifier( Func<float> speedModifier )
	{
		_speedModifier = speedModifier;
		// Same formula as the layer: speed runs from min at modifier 0 to max at modifier 1. The
		// delegate must not be null here.
		_currSpeed = ( _maxSpeed - _minSpeed ) * _speedModifier() + _minSpeed;
	}


  /// <summary>
  ///   <para>Standard Unity3d Start ().</para>
  /// </summary>
  protected virtual void Start()
  {
    // With no modifier and no parent layer, the object moves at its max speed.
    _currSpeed = _maxSpeed;
    this.Reset();
  }

  /// <summary>
  ///   <para>Initializes the scrolling object.</para>
  /// </summary>
  /// <param name="i_posY">Y position of object in world coordinates</param>
  /// <param name="i_parentLayer">ParentLayer the sprite is a part of if it exisits.  Relative to ScrollingLayer</param>
  public virtual void Init( float i_posY, ScrollingLayer i_parentLayer = null )
  {
    this.Hide( false );
    Vector3 v = this.TheTransform.localPosition;
    v.y = i_posY;
    // Starts just past the right edge of the screen so it scrolls in.
    v.x = DrivingGameController.ScreenWidth;			// off the right side of the screen
    this.TheTransform.localPosition = v;

    _parentLayer = i_parentLayer;
    // Reset disables the object; it only moves again after Init.
    this.enabled = true;
  }
  
  protected override void OnDestroy()
  {
    _parentLayer = null;
		_speedModifier = null;
    base.OnDestroy();
  }

  ///<summary>Pauses this instance.</summary>
  public void Pause()
  {
    this.enabled = false;
  }
  
  /// <summary>
  ///   <para>Resumes this instance.</para>
  /// </summary>
  public void Resume()
  {
    this.enabled = true;
  }
  
  /// <summary>
  ///   <para>Standard Unity3d Update() for continuous movement of this scrolling object.</para>
  /// </summary>
  protected virtual void Update()
  {
    float elapsedTime = Time.deltaTime;
    float width = this.Sprite.width;
    Vector3 v = this.TheTransform.localPosition;
    
    //Check if sprite has left the frustum
    if( v.x + width < 0 )
      this.Hide( true );
      
    // Inside a layer, only the layer's current speed counts; this object's own speeds and modifier
    // are ignored.
    if( _parentLayer != null ) // If this element is in a layer with a certain speed for that layer and if the environment is allowing movement for that layer, then move along with layer
      v.x -= _parentLayer.CurrSpeed * elapsedTime;
    else
    {
			// Without a modifier, _currSpeed keeps its last value.
			if( _speedModifier != null ) // This is for a global object (not a layer), check to see if its in an environment where it should accelerate
	      _currSpeed = ( _maxSpeed - _minSpeed ) * _speedModifier() + _minSpeed;

      v.x -= _currSpeed * elapsedTime;
    }

    this.TheTransform.localPosition = v;
  }

  /// <summary>
  ///   <para>Resets this instance.</para>
  /// </summary>
  public void Reset()
  {
    // Clearing the layer and modifier keeps a reused object from inheriting the previous layer's
    // speed.
    _parentLayer = null;
		_speedModifier = null;

    // _sprite is filled in the base Awake from the PackedSprite component and stays null if there
    // is none.
    if( _sprite != null )
      _sprite.Hide( true ); //Hide for progress bar
    else 
      Debug.LogError( "PackedSprite not found in ScrollingObject" );

    this.Hide( true );
    this.enabled = false;
  }

  /// <value>The sprite's entire visiblitiy to false if true</value>
  protected virtual void Hide( bool hide )
  {
    this.Sprite.Hide( hide );
  }
  
  /// <value>True if the sprite has been hidden</value>
  public virtual bool Hidden
  {
    get { return this.Sprite.IsHidden(); }
  }

  public ScrollingLayer ParentLayer
  {
    set { _parentLayer = value; }
  }
  public float x
  {
    get { return this.TheTransform.localPosition.x; }
  }
  public float y
  {
    get { return this.TheTransform.localPosition.y; }
  }
  public float width
  {
    get { return this.Sprite.width; }
  }
  public float height
  {
    get { return this.Sprite.height; }
  }

}
