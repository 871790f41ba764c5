using UnityEngine;
using System.Collections.Generic;

public class VehicleController : MonoBehaviour
{

  // *** Specified in Editor ***
  [SerializeField]
  private Vehicle[]             _vehicles;
  [SerializeField]
  private List<Transform>       _laneProxies = new List<Transform>();
  [SerializeField]
  private int ACCEL_MAX = 9;
  [SerializeField]
  private int SLOWDOWN = 1;
  [SerializeField]
  private PackedSprite          _hudBar;		// To compute our bounds we need the size of the game window


  private Vehicle               _currentVehicle;
  private bool                  _up;
  private bool                  _down;
  private bool                  _left;
  private bool                  _right;
  private float                 _sourceY;
  private float                 _targetY;
  private bool                  _moveLock;
  private int                   _flashes;
  private float                 _timeToNextFlash;
  private float                 _screenWidth;
  private float                 _accel;

  private Camera                _renderCamera;
  
  /// <summary>
  /// These use the screen width only until Start replaces them with values based on the HUD bar
  /// width.
  /// </summary>
  private float                 BOUNDARY_LEFT= 0.05f * Screen.width;
  private float                 BOUNDARY_RIGHT= 0.65f * Screen.width;
  private Vector2               _lastInput;
  private float                 FLASH_DURATION = 0.04f;

  private float tempOutputFrequency = 2.0f;

  public float x
  {
    get { return _currentVehicle.TheTransform.localPosition.x; }
  }
  public float y
  {
    get { return _currentVehicle.TheTransform.localPosition.y; }
  }
  public float width
  {
    get { return _currentVehicle.Sprite.width; }
  }
  public float height
  {
    get { return _currentVehicle.Sprite.height; }
  }

  protected Camera RenderCamera
  {
    get
    {
      if( _renderCamera == null )
      {
        if( UIManager.Exists() && UIManager.instance.uiCameras[0].camera != null )
          _renderCamera = UIManager.instance.uiCameras[0].camera;
        else
          _renderCamera = Camera.main;
      }
      return _renderCamera;
    }
  }

  private void OnDestroy()
  {
    _currentVehicle = null;
  }


  /// <summary>
  ///   <para> Sets the vehicle type            .</para>
  /// </summary>
  public void SetVehicleType(string key)
  {
    if( _currentVehicle != null )
      _currentVehicle.Hide( true );

    // If no vehicle matches, the previous vehicle stays current but remains hidden and an error is
    // logged.
    foreach( Vehicle vehicle in _vehicles )
      if( vehicle.name == key )
      {
        _currentVehicle = vehicle;
        break;
      }
      
    if( _currentVehicle != null && _currentVehicle.name == key )
      _currentVehicle.Hide( false );
    else
    {
      Debug.LogError( "Could not find vehicle of type: " + key );
    }
  }

  private void Start()
  {
    //Hide all vehicles
    foreach( Vehicle vehicle in _vehicles )
      vehicle.Hide( true );

		// The HUD bar must be started before its width is read, or the boundaries would be
		// computed from an unset width.
		if( _hudBar.Started == false )	// May not be started yet
			_hudBar.Start();
    
		_screenWidth = _hudBar.width;
    // A HUD width of 1000 gives a left boundary of 50 and a right boundary of 650.
    BOUNDARY_LEFT= 0.05f * _screenWidth;
    BOUNDARY_RIGHT= 0.65f * _screenWidth;

    // Reset uses _currentVehicle, so SetVehicleType must run before Start.
    Reset();

  }

	/// <summary>
  ///   <para>Clear Input States.</para>
  /// </summary>
  public void ClearInput()
  {
    _up = _down = _left = _right = false;
  }

  /// <summary>
  ///   <para>Resets the vehicle back to its defaults.</para>
  /// </summary>
  public void Reset()
  {
    _currentVehicle.Hide( false );

    this.ClearInput();
    _moveLock = false;
		
    // Picks one of the first three lane proxies, so at least three must be assigned.
    int lane = Random.Range( 0, 3 );
    Vector3 v = this._currentVehicle.TheTransform.localPosition;
    v.y = _laneProxies[ lane ].localPosition.y;
    // Update treats x minus the sprite width as the left edge, so this is the leftmost allowed
    // position.
    v.x = BOUNDARY_LEFT + _currentVehicle.Sprite.width;
    this._currentVehicle.TheTransform.localPosition = v;
  }

  /// <summary>
  ///   <para>Find the player vehicle's position in world space</para>
  /// </summary>
  public Vector3 GetVehiclePosition()
  {
    return _currentVehicle.TheTransform.position;
  }

  /// <summary>
  ///   <para> Returns 0 to 1 float value telling what percentage the player vehicle is in relation to the screen width .</para>
  /// </summary>
  public float GetVehicleXPercentage()
  {
    float leftBound = BOUNDARY_LEFT + _currentVehicle.Sprite.width;
    float rightBound = BOUNDARY_RIGHT;
    
    // Gives 0 at the left limit and 1 at BOUNDARY_RIGHT; with limits 150 and 650 and x 400 the
    // result is 0.5.
    return (this._currentVehicle.TheTransform.localPosition.x-leftBound) / ( rightBound - leftBound );
  }

	private void OnEnable()
	{
		// Will turn on touch input
    FingerGestures.OnFingerUp += FingerGestures_OnFingerUp;
    // Subscribing here and unsubscribing in OnDisable keeps handlers from piling up when the
    // controller is toggled.
    FingerGestures.OnFingerDown += FingerGestures_OnFingerDown;

    if( _currentVehicle != null )
      _currentVehicle.enabled = true;
	}

	private void OnDisable()
	{
		// Will turn off touch input
    FingerGestures.OnFingerUp -= FingerGestures_OnFingerUp;
    FingerGestures.OnFingerDown -= FingerGestures_OnFingerDown;
    
    if( _currentVehicle != null )
      _currentVehicle.enabled = false;
	}
	
  private void FingerGestures_OnFingerUp( int fingerIndex, Vector2 fingerPos, float timeHeldDown )
  {
    // Only the first finger counts, and lifting it clears every direction at once.
    if( fingerIndex == 0 )
      this.ClearInput();
  }
  private void FingerGestures_OnFingerDown( int fingerIndex, Vector2 fingerPos )
  {
    if( fingerIndex == 0 )
    {
			//Check to see the vehicle was touched
			float hudHeight = _hudBar.PixelSize.y;

			// Touches whose y does not exceed the HUD bar's pixel height are ignored.
			if(fingerPos.y>hudHeight)
      {
				string msg = "Finger Down: "+fingerPos.x + ", "+fingerPos.y;

				// Get the size of the car fromt the Sprite Manager
        float vehicleWidth = _currentVehicle.Sprite.width;
        Vector3 rightPos = _currentVehicle.TheTransform.position;
        // The dead zone runs from 1.1 vehicle widths left to 0.3 widths right of the vehicle's
        // position. Outside it, the side picks right or left. Inside it, the vehicle's screen y
        // picks up or down. Each press sets at most one flag.
        rightPos.x += vehicleWidth * .3f;
        Vector3 rightScreenPos = RenderCamera.WorldToScreenPoint( rightPos );

        Vector3 leftPos = _currentVehicle.TheTransform.position;
        leftPos.x -= vehicleWidth * 1.1f;
        Vector3 leftScreenPos = RenderCamera.WorldToScreenPoint( leftPos );
				
				if(fingerPos.x>rightScreenPos.x)
				{
					_right=true;
				}
				else if(fingerPos.x<leftScreenPos.x)
				{
					_left=true;
				}
				else if(fingerPos.y>rightScreenPos.y)
				{
					_up=true;
				}
				else if(fingerPos.y<rightScreenPos.y)
				{
					_down=true;	
				}
				else
				{
					//We somehow pressed the center of the car...
				}

				msg+="    Input State: ";
				if(_right)
				{
					msg+="  right";
				}
				if(_left)
				{
					msg+="  left";
				}
				if(_up)
				{
					msg+="  up";
				}
				if(_down)
				{
					msg+="  down";
				}
				// Capture where the finger first went down, this is so we can communicate to Update() to get the vehicle to
				// move until it hits the point of our press - remember we can move both direction left/right with auto acceleration
				_lastInput.x = fingerPos.x * _currentVehicle.Sprite.WorldUnitsPerScreenPixel;
				_lastInput.y = fingerPos.y * _currentVehicle.Sprite.WorldUnitsPerScreenPixel;
				
				msg += "    fingerInWorld : " + _lastInput.x + ", " + _lastInput.y;
				Debug.Log(msg);
			}
    }
  }
  
  /// <summary>
  ///   <para>Update() for this this instance.</para>
  /// </summary>
  private void Update()
  {
    float deltaTime = Time.deltaTime;

    //If we are flashing for being hit
    if( _flashes > 0 )
    {
      // Each tick toggles visibility and uses up one flash, so count flashes take about count
      // times 0.04 s.
      _timeToNextFlash -= deltaTime;
      if( _timeToNextFlash <= 0 )
      {
        _currentVehicle.Hide( !_currentVehicle.Hidden );
        _timeToNextFlash = FLASH_DURATION;
        _flashes--;
      }
    }
    //we are done
    else
    {
      // Outside a flash, the vehicle is forced visible every frame.
      _currentVehicle.Hide( false );
    }


    Vector3 v = _currentVehicle.TheTransform.localPosition;


    if( _down && !_moveLock )
    {
      //(_lanes.Length-1) represents we don't want lane to have a invalid reference
      for( int lane = 0; lane < _laneProxies.Count - 1; lane++ )
      {
        if( v.y >= _laneProxies[ lane ].localPosition.y )
        {
          _moveLock = true;
          _sourceY = v.y;
          _targetY = _laneProxies[ lane + 1 ].localPosition.y;
          break;
        }
      }
    }
    
    // A lane change started by the down branch sets _moveLock, so up cannot also start in the same
    // frame.
    if( _up && !_moveLock )
    {
      //lane > 0  represents we don't want lane to have a invalid reference
      //start at the bottom to see what lane we are at
      for( int lane = _laneProxies.Count - 1; lane > 0; lane-- )
      {
        if( v.y <= _laneProxies[ lane ].localPosition.y )
        {
          _moveLock = true;
          _sourceY = v.y;
          _targetY = _laneProxies[ lane - 1 ].localPosition.y;
          break;
        }
      }
    }
    if( _moveLock )
    {
      // The rate is chosen so a switch takes LaneSwitchSpeed seconds: a distance of 60 with 0.5
      // gives 120 units per second. LaneSwitchSpeed must not be zero.
      float laneSpeed = ( _targetY - _sourceY ) / _currentVehicle.LaneSwitchSpeed;
      v.y = v.y + ( ( laneSpeed ) * deltaTime );
      // Once the target is reached or overshot in either direction, y snaps to it and input is
      // unlocked.
      if( _targetY >= _sourceY && v.y >= _targetY )
      {
        v.y = _targetY;
        _moveLock = false;
      }
      else if( _targetY <= _sourceY && v.y <= _targetY )
      {
        v.y = _targetY;
        _moveLock = false;
      }
    }
    
		// Once past the touched point, acceleration stops and the boundary clamps below are
		// skipped for this frame.
		if( (_right && v.x > _lastInput.x) || (_left && v.x < _lastInput.x) )
    {
      _accel = 0;
    }
    else
    {
			if(_right && v.x <=BOUNDARY_RIGHT && _accel<=ACCEL_MAX)
			{

				// _accel is per frame, not scaled by deltaTime. It grows by 0.1 a frame and can
				// reach just over ACCEL_MAX.
				_accel+=.1f;
			}
      if( _left && v.x >= 0 && _accel <= ACCEL_MAX )
      {

        // Holding left steps back a fixed SLOWDOWN each frame and cancels any acceleration.
        v.x -= SLOWDOWN;
        _accel = 0;
      }
		
      if( !_right && !_left )
      {
        // Coasting decays 10% per frame: 5, then 4.5, then 4.05.
        _accel *= .9f;
      }
		
      v.x += _accel;
      if( v.x - _currentVehicle.Sprite.width <= BOUNDARY_LEFT )
      {
        v.x = BOUNDARY_LEFT + _currentVehicle.Sprite.width;
        _accel = 0;
      }
      if( v.x >= BOUNDARY_RIGHT )
      {
        v.x = BOUNDARY_RIGHT;
        _accel = 0;
      }
    }
    _currentVehicle.TheTransform.localPosition = v;

    tempOutputFrequency -= deltaTime;
    if( tempOutputFrequency < 0 )
    {
      tempOutputFrequency = 2.0f;
    }
  }

  /// <summary>
  ///   <para>Flashes the car (in response to hit)</para>
  /// </summary>
  public void FlashCar( int count )
  {
    _flashes = count;
    // The car starts a flash hidden, and the first toggle comes after FLASH_DURATION.
    _currentVehicle.Hide( true );
    _timeToNextFlash = FLASH_DURATION;
  }

}
