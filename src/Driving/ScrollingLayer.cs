using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
///   <para>Handles the positioning and scrolling of a layer of ScrollingSprites within the Driving game world.</para>
/// </summary>
public class ScrollingLayer : MonoBehaviour
{
  [SerializeField]
  protected float _accelTime;
  [SerializeField]
  protected float _minSpeed;
  [SerializeField]
  protected float _maxSpeed;
  [SerializeField]
  protected List<ScrollingSprite> _clips = new List<ScrollingSprite>();
  protected float _currSpeed;

  private float _pixelsScrolled = 0f;
	private Func<float> _speedModifier;
	
	public float CurrSpeed
	{
		get { return _currSpeed; }
	}
	public float PixelsScrolled
	{
		get { return _pixelsScrolled; }
	}
  public float posY
  {
    // posY, zDepth and height all read the first clip, so the clip list must not be empty.
    get { return _clips[0].transform.localPosition.y; }
  }
  public float zDepth
  {
    get { return _clips[0].transform.localPosition.z; }
  }
  public float height
  {
    get { return _clips[0].Sprite.height; }
  }

	public void SetSpeedModifier( Func<float> speedModifier )
	{
		_speedModifier = speedModifier;
		// Speed is linear in the modifier: with min 100, max 300 and a modifier of 0.5 the speed
		// is 200. The delegate is called at once, so it must not be null.
		_currSpeed = ( _maxSpeed - _minSpeed ) * _speedModifier() + _minSpeed;
	}


  /// <summary>
  ///   <para>Standard Unity3d Start() for one time initialization of non-startup objects needed to run this code (functionlity).</para>
  /// </summary>
  protected virtual void Start()
  {
    this.Reset();
  }

  /// <summary>
  ///   <para>Pauses this instance.</para>
  /// </summary>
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
  ///   <para>Standard Unity3d Update() for continuous movement of scrolling layer.</para>
  /// </summary>
  protected virtual void Update()
  {
    int index = 0;
    ScrollingSprite clip = null;
    Vector3 v;
    int count = _clips.Count;
    ScrollingSprite lastClip = null;

    //Loop through and check to see if they're all within the screen.  If not then move them to the proper locaton
    for( index = 0; index < count; index++ )
    {
      clip = _clips[ index ];
      v = clip.TheTransform.localPosition;
      // A clip whose right edge has passed x 0 is moved to sit just after its predecessor,
      // wrapping from index 0 to the last clip, so the row loops without gaps.
      if( ( v.x + clip.Sprite.width ) < 0f )
      {
        if( index == 0 )
          lastClip = _clips[ count - 1 ];
        else
          lastClip = _clips[ index - 1 ];

        v.x = lastClip.TheTransform.localPosition.x + lastClip.Sprite.width;
        clip.TheTransform.localPosition = v;
      }
    }

		// Let the game environment modify the speed
		string debugMsg = "   (_maxSpeed-_minSpeed)=" + (_maxSpeed-_minSpeed);
		debugMsg+= "   _speedModifier()="+_speedModifier();

		// The modifier is called every frame with no null check, so SetSpeedModifier must run
		// before Resume enables the layer.
		_currSpeed = ( _maxSpeed - _minSpeed ) * _speedModifier() + _minSpeed;

		// Now move them
		float pixelsToScroll = _currSpeed * Time.deltaTime;
    debugMsg+= "   _currSpeed: "+((_maxSpeed-_minSpeed)*_speedModifier() + _minSpeed);
    debugMsg+= "   pixelsToScroll: "+pixelsToScroll;
    
    for( index = 0; index < count; index++ )
    {
      clip = _clips[ index ];
      v = clip.TheTransform.localPosition;
      v.x -= pixelsToScroll;
      clip.TheTransform.localPosition = v;
    }
    
    _pixelsScrolled += pixelsToScroll;
  }

  /// <summary>
  ///   <para>Resets the layer to its defaults.</para>
  /// </summary>
  public virtual void Reset()
  {
    float posX = 0f;
    Vector3 v;

    // Spawn our clips in a row
    foreach( ScrollingSprite clip in _clips )
    {
      v = clip.TheTransform.localPosition;
      v.x = posX;
      clip.TheTransform.localPosition = v;

      // Clips are laid edge to edge from x 0; widths 100 and 150 give x 0 and 100.
      posX += clip.Sprite.width;
    }

    _pixelsScrolled = 0f;
    // Reset leaves the layer disabled, and Start calls it, so a layer never scrolls until Resume
    // is called.
    this.enabled = false;
  }

}
