/*
 * Runs a timed side-scrolling driving minigame: a countdown, then a run that ends when GAME_LENGTH
 * seconds pass, the first scrolling layer scrolls past GAME_DISTANCE, or three obstacles are hit.
 * Update drives everything while unpaused. It advances elapsed time, steps the countdown, checks
 * the end conditions, tests road objects for overlap with the vehicle, and spawns scenery, road
 * objects and finally the store. Spawned objects are taken from per-type pool lists into
 * _scrollingObjects, and go back when hidden, hit or reset. The expected order is ResetGame, which
 * opens a panel, then OnDestinationChosen, which spends one fuel and starts the countdown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class DrivingGameController : MonoBehaviour, IDisposable
{
	#region Constants
	
	private const float GAME_LENGTH = 90.0f;
	private const float GAME_DISTANCE = 22500.0f;
	private const float TIME_TO_WAIT_AT_END = 2.1f;
	
	/// <summary>
	/// Cap on fuel per vehicle; nothing in this class reads it.
	/// </summary>
	public const int MAX_FUEL_PER_VEHICLE = 5;
	
	private const float COUNTDOWN_LENGTH = 4.0f;
	
	#endregion
	
	#region Vars
	
	[SerializeField]
	private ScrollingBuildingObject     _store;
	[SerializeField]
	private FloatingTextController      _floatingTextRed;
	[SerializeField]
	private FloatingTextController      _floatingTextGreen;
	[SerializeField]
	private PackedSprite                _gameBackground;
	[SerializeField]
	private UIButton                    _pauseButton;
	[SerializeField]
	private UIButton                    _muteOnButton;
	[SerializeField]
	private UIButton                    _muteOffButton;
	[SerializeField]
	private SpriteText                  _safteyPointsText;
	[SerializeField]
	private SpriteText                  _timeText;
	[SerializeField]
	private SpriteText                  _countdownText;
	
	/// <summary>
	/// Also the index of the next life icon to mark lost, since it is read before being
	/// incremented.
	/// </summary>
	private int                         _collectedSafetyPointsCount;
	private int                         _hitObstacleCount;
	
	private SoundFXManager              soundManager;
	/// <summary>
	/// Volumes captured in Awake, so that unmuting restores them instead of leaving them at zero.
	/// </summary>
	private float                       _musicVolumeAtLaunch;
	private float                       _fxVolumeAtLaunch;
	private bool						_mutedSound;
	
	[SerializeField]
	private PackedSprite 				_grassLayerProxy;
	
	private string                      _vehicleType;
	
	[SerializeField]
	private VehicleController           _vehicleController;
	
	private DrivingDestinationType      _destinationType;
	
	[SerializeField]
	private List<ScrollingTreeObject>   _trees = new List<ScrollingTreeObject>();
	[SerializeField]
	private List<ScrollingCloudObject>  _clouds = new List<ScrollingCloudObject>();
	[SerializeField]
	private List<ScrollingFlowerObject>	_flowers = new List<ScrollingFlowerObject>();
	
	[SerializeField]
	private List<ScrollingCollectableRoadObject>    _safetyPoints = new List<ScrollingCollectableRoadObject>();
	[SerializeField]
	private List<ScrollingRoadObstacleObject>       _obstacles = new List<ScrollingRoadObstacleObject>();
	
	[SerializeField]
	private List<Transform>             _laneProxies = new List<Transform>();
	
	[SerializeField]
	private List<LifeIcon>              _lifeIcons = new List<LifeIcon>();
	
	[SerializeField]
	private List<ScrollingLayer>        _scrollingLayers = new List<ScrollingLayer>();
	
	/// <summary>
	/// Objects currently in play; each one is removed from its pool while it is in this list.
	/// </summary>
	private List<ScrollingObject>       _scrollingObjects = new List<ScrollingObject>();
	
	private float                       _elapsedGameTime;
	/// <summary>
	/// Elapsed time at which the success panel appears, TIME_TO_WAIT_AT_END after the run ends.
	/// </summary>
	private float                       _showSuccessPanelTime;
	
	/// <summary>
	/// Absolute elapsed-time thresholds, not intervals; a spawn happens once _elapsedGameTime
	/// passes the threshold.
	/// </summary>
	private float                       _timeToNextObject;
	private float                       _timeToNextTree;
	private float                       _timeToNextCloud;
	private float						_timeToNextFlower;
	
	/// <summary>
	/// Scroll distance that triggers the store; it is set to float.MaxValue once the store has
	/// spawned so it spawns only once.
	/// </summary>
	private float                       _roadPixelsToBuilding;
	
	/// <summary>
	/// Lane index of the previous road object, or -1 before any has been placed since the last
	/// reset.
	/// </summary>
	private int                         _lastObjectAddedToRow;
	
	private bool                        _doCountdown;
	/// <summary>
	/// Update does nothing while this is true, so it gates the countdown, spawning and collision
	/// checks alike.
	/// </summary>
	private bool                        _paused;
	private bool                        _gameEnding;
	
	private bool                        _firstTime;
	
	private GlobalDataModel             _globalDataModel;
	private BraveBexFacebookConnector      _fbConnector;
	
	/// <summary>
	/// Stays -1 until SetVehicleType supplies a uid; fuel is read and written under this key.
	/// </summary>
	private long 						_vehicleUID = -1;
	
	/// <summary>
	/// Static, so any code can read the background width through ScreenWidth once Start has set it.
	/// </summary>
	private static float				_screenWidth;
	#endregion
	
	#region Properties
	
	public long VehicleUID {
		get {
			return _vehicleUID;
		}
	}
	
	//readonly
	public static float ScreenWidth {
		get {
			return _screenWidth;
		}
	}
	#endregion
	
	#region Component Methods
	/// <summary>
	/// Looks up shared scene objects by hierarchy path and logs an error when a lookup yields
	/// nothing.
	/// </summary>
	void Awake()
	{
		if (_globalDataModel == null)
			_globalDataModel = GameObject.Find("Data Model/GlobalDataModel").GetComponent<GlobalDataModel>();
		
		if (_globalDataModel == null)
			Debug.LogError("GlobalDataModel not set and not found.");
		
		if (_fbConnector == null)
			_fbConnector = GameObject.Find("Data Model/BraveBexFacebookConnector").GetComponent<BraveBexFacebookConnector>();
		
		if (_fbConnector == null)
			Debug.LogError("BraveBexFacebookConnector not found.");
		
		GameObject soundManagerGO = GameObject.Find("SoundFXManager");
		if (soundManagerGO != null)
		{
			soundManager = soundManagerGO.GetComponent<SoundFXManager>();
		}
		
		if (soundManager != null)
		{
			// Captured before Start calls MuteSound(false), which writes these same values back.
			_musicVolumeAtLaunch = soundManager.GetMusicVolume();
			_fxVolumeAtLaunch = soundManager.fxVolume;
		}
		else
		{
			Debug.Log("Could not find soundManager for SettingsPanel.  Gui Components that use it won't work.");
		}
	}
	
	/// <summary>
	/// Runs as a coroutine so that the reset and the width read each happen at least one frame
	/// after setup.
	/// </summary>
	private IEnumerator Start()
	{
		MuteSound(false);
		
		_pauseButton.AddInputDelegate(OnPauseButtonPressed);
		_muteOnButton.AddInputDelegate(OnMuteOnButtonPressed);
		_muteOffButton.AddInputDelegate(OnMuteOffButtonPressed);
		
		if (_vehicleController != null)
		{
			foreach (ScrollingLayer sl in _scrollingLayers)
			{
				// Every layer's scroll speed is tied to the same vehicle-position fraction that
				// Update uses for spawn spacing.
				sl.SetSpeedModifier(_vehicleController.GetVehicleXPercentage);
			}
			
			// Reapplies any vehicle type stored by SetVehicleType before the controller had
			// started.
			if (_vehicleType != String.Empty)
				SetVehicleType(_vehicleType, _vehicleUID);
		}
		
		_paused = true;
		_doCountdown = false;
		_gameEnding = false;
		_firstTime = true;
		
		// Waits one frame before the first reset.
		yield return 0;
		
		ResetGame();
		
		yield return 0; //+++wait for the driving vehicle to resize
		
		// Only set here, so ScreenWidth reads 0 until this point.
		_screenWidth = this._gameBackground.width;
		
	}
	
	#endregion
	
	#region IDisposable Methods
	
	/// <summary>
	/// Drops the references to the shared data model and connector; it does not touch the buttons.
	/// </summary>
	public void Dispose()
	{
		_globalDataModel = null;
		_fbConnector = null;
	}
	
	void OnDestroy()
	{
		Dispose();
		_pauseButton.RemoveInputDelegate(OnPauseButtonPressed);
		_muteOnButton.RemoveInputDelegate(OnMuteOnButtonPressed);
		_muteOffButton.RemoveInputDelegate(OnMuteOffButtonPressed);
	}
	
	#endregion
	
	/// <summary>
	/// Accepts only tap events whose target is an enabled UIButton; drags and other events are
	/// ignored.
	/// </summary>
	private bool IsValidButtonPress(ref POINTER_INFO ptr)
	{
		if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
			return false;
		
		UIButton btn = ptr.targetObj as UIButton;
		if (btn == null || btn.enabled == false)
			return false;
		return true;
	}
	
	private void OnPauseButtonPressed(ref POINTER_INFO ptr)
	{
		if (IsValidButtonPress(ref ptr))
		{
			UIPanelManager.instance.BringIn("PauseDrivingPanel");
			PauseGame();
		}
	}
	
	/// <summary>
	/// Swaps which mute button is visible: when muted, _muteOnButton shows, and pressing it calls
	/// MuteSound(false).
	/// </summary>
	private void MuteSound(bool mute)
	{
		_mutedSound = mute;
		this._muteOffButton.Hide(mute);
		this._muteOnButton.Hide(!mute);
		
		// The button state is still updated when there is no sound manager; only the volume change
		// is skipped.
		if (soundManager == null)
		{
			return;
		}
		if (mute)
		{
			soundManager.SetMusicVolume(0);
			soundManager.fxVolume = 0;
		}
		else
		{
			soundManager.SetMusicVolume(_musicVolumeAtLaunch);
			soundManager.fxVolume = _fxVolumeAtLaunch;
		}
	}
	
	private void OnMuteOnButtonPressed(ref POINTER_INFO ptr)
	{
		if (IsValidButtonPress(ref ptr))
		{
			MuteSound(false);
		}
	}
	
	private void OnMuteOffButtonPressed(ref POINTER_INFO ptr)
	{
		if (IsValidButtonPress(ref ptr))
		{
			MuteSound(true);
		}
	}
	
	/// <summary>
	/// A null destination is logged, and the run goes ahead without setting the store animation.
	/// </summary>
	public void OnDestinationChosen(DrivingDestinationType destinationType)
	{
		_destinationType = destinationType;
		if (_destinationType != null)
		{
			_store.GetComponent<PackedSprite>().PlayAnim(destinationType.spriteAnimIndex);
		}
		else
		{
			Debug.LogError("ERROR -- onDestinationChosen received an invalid event parameters, continuing but without setting the store frame.  Also success bonus values will be 0.");
		}
		
		// Spends one fuel whenever a run starts, and raises a tracking event when the new count is
		// zero or below.
		int prevFuelCount = ItemStateManager.instance.GetAvailableFuelForVehicleUID(_vehicleUID);
		ItemStateManager.instance.SetAvailableFuelForVehicleUID(_vehicleUID, prevFuelCount - 1);
		
		if (prevFuelCount - 1 <= 0)
		{
			GATrackingSingleton.GenericEvent("drivingGameFuelEmpty");
		}
		
		StartCountdown();
	}
	
	public void SetVehicleType(string key, long uid)
	{
		_vehicleType = key;
		_vehicleUID = uid;
		if (_vehicleController != null)
		{
			_vehicleController.SetVehicleType(key);
		}
	}
	
	/// <summary>
	/// Sets both the input flag and the drawn state, so a disabled button neither reacts to taps
	/// nor looks active.
	/// </summary>
	private void SetPauseButtonEnabled(bool enabled)
	{
		if (enabled)
		{
			_pauseButton.controlIsEnabled = true;
			_pauseButton.SetState((int)UIButton.CONTROL_STATE.NORMAL);
		}
		else
		{
			_pauseButton.controlIsEnabled = false;
			_pauseButton.SetState((int)UIButton.CONTROL_STATE.DISABLED);
		}
	}
	
	#region Game Control
	
	/// <summary>
	/// Unpauses only the Update loop. The vehicle and the layers stay frozen from ResetGame until
	/// CountdownComplete calls StartGame, and the pause button stays off in the meantime.
	/// </summary>
	protected void StartCountdown()
	{
		this._countdownText.Hide(false);
		_countdownText.Text = "3";
		_doCountdown = true;
		
		// Update counts the countdown from this zero.
		_elapsedGameTime = 0;
		
		SetPauseButtonEnabled(false);
		
		_paused = false;
		_gameEnding = false;
	}
	
	protected void StartGame()
	{
		SetPauseButtonEnabled(true);
		
		_paused = false;
		_gameEnding = false;
		
		_doCountdown = false;
		
		// Restarted at zero, so the 90-second limit is measured from the end of the countdown.
		_elapsedGameTime = 0;
		_vehicleController.enabled = true;
		_scrollingLayers.ForEach((a) =>
		{
			a.Resume();
		});
		_scrollingObjects.ForEach((a) =>
		{
			a.Resume();
		});
	}
	
	public void ResumeGame()
	{
		_paused = false;
		_vehicleController.enabled = true;
		_scrollingLayers.ForEach((a) =>
		{
			a.Resume();
		});
		_scrollingObjects.ForEach((a) =>
		{
			a.Resume();
		});
		
		soundManager.PlaySound(SoundType.ENGINE_REV);
	}
	
	protected void PauseGame()
	{
		_paused = true;
		_vehicleController.enabled = false;
		_scrollingLayers.ForEach((a) =>
		{
			a.Pause();
		});
		_scrollingObjects.ForEach((a) =>
		{
			a.Pause();
		});
	}
	
	/// <summary>
	/// Leaves _paused true, so Update stops; a success ending in Update sets it back to false to
	/// keep counting down to the panel.
	/// </summary>
	protected void EndGame()
	{
		_paused = true;
		_gameEnding = true;
		
		SetPauseButtonEnabled(false);
		_vehicleController.enabled = false;
		_scrollingLayers.ForEach((a) =>
		{
			a.Pause();
		});
		_scrollingObjects.ForEach((a) =>
		{
			a.Pause();
		});
	}
	
	public void RestartGame()
	{
		ResetGame();
		_elapsedGameTime = 0;
	}
	
	private void CountdownComplete()
	{
		this._countdownText.Hide(true);
		_doCountdown = false;
		_elapsedGameTime = 0;
		
		soundManager.PlaySound(SoundType.ENGINE_START);
		
		StartGame();
	}
	
	/// <summary>
	/// Puts the whole game back to its pre-run state and brings in the next panel: instructions the
	/// first time, the destination chooser after that.
	/// </summary>
	protected void ResetGame()
	{
		_hitObstacleCount = 0;
		
		foreach (LifeIcon li in _lifeIcons)
		{
			li.Reset();
		}
		
		_collectedSafetyPointsCount = 0;
		_safteyPointsText.Text = "" + _collectedSafetyPointsCount;
		_timeText.Text = GetTimeString(GAME_LENGTH);
		
		foreach (ScrollingLayer sl in _scrollingLayers)
		{
			sl.Reset();
		}
		// Each active object is returned to its pool inside the loop, and the list is cleared
		// afterwards, because removing items during a foreach would throw.
		foreach (ScrollingObject so in _scrollingObjects)
		{
			so.Reset();
			ReturnScrollingObjectToPool(so);
		}
		_scrollingObjects.Clear();
		
		_vehicleController.enabled = false;
		_scrollingLayers.ForEach((a) =>
		{
			a.Pause();
		});
		_scrollingObjects.ForEach((a) =>
		{
			a.Pause();
		});
		
		SetPauseButtonEnabled(false);
		
		_elapsedGameTime = 0;
		_lastObjectAddedToRow = -1;
		
		// Initial spawn delays in seconds from the start of the run: road object first, then
		// flowers at once, clouds at 0.5 and trees at 1.5.
		_timeToNextObject = 0.1f;
		_timeToNextTree = 1.5f;
		_timeToNextCloud = 0.5f;
		_timeToNextFlower = 0f;
		// 200 below GAME_DISTANCE, so the store scrolls into view just before the distance limit
		// ends the run.
		_roadPixelsToBuilding = 22300f;
		
		_vehicleController.Reset();
		
		_paused = true;
		_gameEnding = false;
		
		if (_firstTime)
		{
			UIPanelManager.instance.BringIn("DrivingInstructionsPanel");
			
			_firstTime = false;
		}
		else
		{
			UIPanelManager.instance.BringIn("ChooseDrivingDestinationPanel");
		}
	}
	
	#endregion
	#region Utilities
	
	/// <summary>
	/// Formats whole minutes and zero-padded whole seconds. For example, 90 gives "1:30", 65.7
	/// gives 1 minute plus 5.7 seconds, which becomes "1:05", and any value of zero or below gives
	/// "0:00".
	/// </summary>
	public static string GetTimeString(float seconds)
	{
		if (seconds <= 0)
			return "0:00";
		
		float remainder = seconds;
		int min = Mathf.FloorToInt(remainder / 60.0f);
		remainder = remainder - (min * 60);
		int sec = Mathf.FloorToInt(remainder);
		
		string timeString = string.Empty;
		timeString += min + ":";
		if (sec < 10)
		{
			timeString += "0";
		}
		timeString += string.Empty + sec;
		
		return timeString;
	}
	
	#endregion
	#region Update
	
	private void Update()
	{
		if (_paused) { return; }
		
		_elapsedGameTime += Time.deltaTime;
		
		if (_doCountdown)
		{
			// With a length of 4, the display reads "3" at 0.5 seconds (floor of 3.5), "GO!" from
			// 3.0 to just under 4.0, and at 4.0 the countdown completes.
			if (_elapsedGameTime >= COUNTDOWN_LENGTH)
			{
				CountdownComplete();
			}
			else
			{
				int countdownValue = Mathf.FloorToInt(COUNTDOWN_LENGTH - _elapsedGameTime);
				if (countdownValue == 0)
				{
					_countdownText.Text = "GO!";
				}
				else
				{
					_countdownText.Text = (countdownValue) + string.Empty;
				}
			}
			return;
		}
		
		// wait for the time to finish, then show success
		float pixelsScrolled = _scrollingLayers[0].PixelsScrolled;
		// Once the run is ending, this branch keeps taking over every frame until the success
		// panel appears.
		if (_gameEnding || _elapsedGameTime >= GAME_LENGTH || pixelsScrolled >= GAME_DISTANCE)
		{
			//End Game words
			if (!_gameEnding)
			{
				// Only a run that ends early (at the distance limit) has time left; that time is
				// shown as a bonus at the clock's position.
				float timeRemaining = GAME_LENGTH - _elapsedGameTime;
				
				if (timeRemaining > 0)
				{
					Vector3 curPos = this._floatingTextGreen.transform.position;
					Vector3 timePos = this._timeText.transform.position;
					curPos.x = timePos.x;
					curPos.y = timePos.y;
					this._floatingTextGreen.transform.position = curPos;
					this._floatingTextGreen.displayFloatingText("" + Mathf.Max(0, Mathf.FloorToInt(DrivingSuccessPanel.SCORE_PER_REMAINING_SECOND * timeRemaining)));
				}
				
				EndGame();
				// Overrides EndGame's pause so that Update keeps counting elapsed time during the
				// wait before the panel.
				_paused = false;
				
				_gameEnding = true;
				_showSuccessPanelTime = _elapsedGameTime + TIME_TO_WAIT_AT_END;
			}
			
			if (_elapsedGameTime >= _showSuccessPanelTime)
			{
				_paused = true;
				
				UIPanelManager.instance.BringIn("DrivingSuccessPanel");
				
				// The third argument recovers the time left at the moment of ending: for example,
				// ending at 80 seconds gives _showSuccessPanelTime 82.1, and 90 − 80 = 10.
				if (_destinationType == null)
					(UIPanelManager.instance.CurrentPanel as DrivingSuccessPanel).SetStats(_hitObstacleCount, _collectedSafetyPointsCount, Mathf.Max(0, GAME_LENGTH - (_showSuccessPanelTime - TIME_TO_WAIT_AT_END)), 0, 0, 0);
				else
					(UIPanelManager.instance.CurrentPanel as DrivingSuccessPanel).SetStats(_hitObstacleCount, _collectedSafetyPointsCount, Mathf.Max(0, GAME_LENGTH - (_showSuccessPanelTime - TIME_TO_WAIT_AT_END)), _destinationType.positives, _destinationType.energy, _destinationType.cleanliness);
				
				soundManager.PlaySound(SoundType.DRIVING_SUCCESS);
				
				GATrackingSingleton.GenericEvent(TrackingEvent.DRIVING_GAME_WIN);
			}
			
			return;
		}
		
		_timeText.Text = GetTimeString(GAME_LENGTH - _elapsedGameTime);
		
		// Hits and hidden objects are collected first and handled after the loop, because both
		// handlers remove items from _scrollingObjects.
		List<ScrollingObject> toRemove = new List<ScrollingObject>();
		List<ScrollingObject> toHit = new List<ScrollingObject>();
		foreach (ScrollingObject so in _scrollingObjects)
		{
			if (so.Hidden)
			{
				toRemove.Add(so);
			}
			else if (so as ScrollingRoadObject && _vehicleController.x > so.x && _vehicleController.x - _vehicleController.width < so.x + so.width &&
				_vehicleController.y - 10 < so.y + 10 && _vehicleController.y + 10 > so.y - 10)
			{
				toHit.Add(so);
			}
		}
		
		toRemove.ForEach((a) =>
		{
			ResetAndRelinquishScrollingObject(a);
		});
		
		toHit.ForEach((a) =>
		{
			HitScrollingObject(a);
		});
		
		float y;
		ScrollingObject spawned;
		ScrollingLayer sl;
		float timeToNext;
		
		// The fraction from GetVehicleXPercentage shortens spawn gaps, floored at 0.3: a fraction
		// of 0.5 turns a 2-second gap into 1 second, and 0.9 still gives 0.3 of the gap.
		float speedModifier = Mathf.Max(0.3f, (1f - _vehicleController.GetVehicleXPercentage()));
		
		//trees
		if (_elapsedGameTime > _timeToNextTree  && _trees.Count > 0)
		{
			sl = _scrollingLayers[0];
			float variance = _grassLayerProxy.height;
			float halfVariance = variance / 2;
			// Trees and flowers land anywhere within the grass proxy's height, centred on its y.
			y = _grassLayerProxy.transform.localPosition.y - halfVariance;
			
			y += Random.value * variance;
			
			spawned = _trees[0];
			_trees.RemoveAt(0);
			spawned.Init(y - 20, _scrollingLayers[0]);
			_scrollingObjects.Add(spawned);
			
			// The ceiling makes base gaps whole seconds: trees get 2 (1 only when the random value
			// is exactly 0), flowers 1 or 2, and clouds 2 or 3.
			timeToNext = Mathf.Ceil(Random.value * 1f + 1f) ;
			timeToNext *= speedModifier;
			_timeToNextTree = _elapsedGameTime + timeToNext;
		}
		
		//flowers
		if (_elapsedGameTime > _timeToNextFlower && _flowers.Count > 0)
		{
			sl = _scrollingLayers[0];
			float variance = _grassLayerProxy.height;
			float halfVariance = variance / 2;
			y = _grassLayerProxy.transform.localPosition.y - halfVariance;
			
			y += Random.value * variance;
			
			spawned = _flowers[0];
			_flowers.RemoveAt(0);
			spawned.Init(y, _scrollingLayers[0]);
			_scrollingObjects.Add(spawned);
			
			timeToNext = Mathf.Ceil(Random.value * 1f + 0.5f);
			timeToNext *= speedModifier;
			_timeToNextFlower = _elapsedGameTime + timeToNext;
		}
		
		//clouds
		if (_elapsedGameTime > _timeToNextCloud && _clouds.Count > 0)
		{
			// Clouds use the third layer and land between 10 and the layer height plus 10 above
			// its y.
			sl = _scrollingLayers[2];
			float variance = sl.height;
			y = sl.posY;
			
			y += Random.value * variance + 10;
			
			spawned = _clouds[0];
			_clouds.RemoveAt(0);
			spawned.Init(y, _scrollingLayers[2]);
			_scrollingObjects.Add(spawned);
			
			timeToNext = Mathf.Ceil(Random.value * 1f + 1.5f);
			timeToNext *= speedModifier;
			_timeToNextCloud = _elapsedGameTime + timeToNext;
		}
		
		
		if (pixelsScrolled > _roadPixelsToBuilding)
		{
			sl = _scrollingLayers[0];
			y = _grassLayerProxy.transform.localPosition.y - 20;
			
			spawned = _store;
			spawned.Init(y, sl);
			_scrollingObjects.Add(spawned);
			_roadPixelsToBuilding = float.MaxValue;
			// Every spawn timer is pushed to float.MaxValue, so nothing but the store appears for
			// the rest of the run.
			_timeToNextCloud = _timeToNextFlower = _timeToNextTree = _timeToNextObject = float.MaxValue;
		}
		
		if (_elapsedGameTime > _timeToNextObject)
		{
			// The first object may use any of lanes 0 to 3. After that, a draw from 0 to 2 is
			// bumped up by one when it is at or above the last lane, so the same lane never
			// repeats: with a last lane of 1, a draw of 1 becomes 2 and a draw of 0 stays 0.
			if (_lastObjectAddedToRow < 0)
			{
				y = Random.Range(0, 4);
			}
			else
			{
				y = Random.Range(0, 3);
				if (_lastObjectAddedToRow <= y)
					y++;
			}
			
			_lastObjectAddedToRow = (int)y;
			y = _laneProxies[(int)y].localPosition.y;
			
			// Floor of value plus 0.2 is 1 only when the value is at least 0.8, which makes about
			// one road object in five a safety point.
			bool isSafetyPoint = (Mathf.FloorToInt(Random.value + 0.2f) == 1);
			
			if (isSafetyPoint)
			{
				spawned = _safetyPoints[0];
				_safetyPoints.RemoveAt(0);
			}
			else
			{
				spawned = _obstacles[0];
				_obstacles.RemoveAt(0);
				spawned.Sprite.PlayAnim(Mathf.FloorToInt(Random.value * spawned.Sprite.animations.Length));
			}
			
			spawned.Init(y, _scrollingLayers[0]);
			_scrollingObjects.Add(spawned);
			
			float percentRemaining = (GAME_LENGTH - _elapsedGameTime) / GAME_LENGTH;
			
			float diff = percentRemaining - 0.18f;
			if (diff < 0)
			{
				percentRemaining = 0.18f;
			}
			
			float percentToSpawn = 1f;
			
			float variance = 2;
			
			// The base gap is 1, 2 or 3 seconds (the ceiling of a value from 1 to 3), then scaled
			// by speedModifier.
			timeToNext = Mathf.Ceil(Random.value * variance + percentToSpawn);
			timeToNext *= speedModifier;
			_timeToNextObject = _elapsedGameTime + timeToNext;
		}
	}
	
	/// <summary>
	/// Resets the object, removes it from play and returns it to its pool; callers must not be
	/// iterating _scrollingObjects.
	/// </summary>
	protected void ResetAndRelinquishScrollingObject(ScrollingObject i_so)
	{
		i_so.Reset();
		_scrollingObjects.Remove(i_so);
		ReturnScrollingObjectToPool(i_so);
	}
	
	/// <summary>
	/// Chooses the pool by runtime type. Subclasses are tested before ScrollingRoadObject-level
	/// matches could catch them, and the building is deliberately not pooled because _store is
	/// reused directly.
	/// </summary>
	protected void ReturnScrollingObjectToPool(ScrollingObject i_so)
	{
		if (i_so as ScrollingCollectableRoadObject)
		{
			_safetyPoints.Add(i_so as ScrollingCollectableRoadObject);
		}
		else if (i_so as ScrollingRoadObstacleObject)
		{
			_obstacles.Add(i_so as ScrollingRoadObstacleObject);
		}
		else if (i_so as ScrollingCloudObject)
		{
			_clouds.Add(i_so as ScrollingCloudObject);
		}
		else if (i_so as ScrollingTreeObject)
		{
			_trees.Add(i_so as ScrollingTreeObject);
		}
		else if (i_so as ScrollingFlowerObject)
		{
			_flowers.Add(i_so as ScrollingFlowerObject);
		}
		else if (i_so as ScrollingBuildingObject)
		{
		}
		else
			Debug.LogError("ERROR: could not determine where to return the scrolling object, object reference lost");
	}
	
	#endregion
	
	#region Collision Check
	
	/// <summary>
	/// Obstacles cost a life and show SCORE_PER_HIT at the car. Collectables add a safety point and
	/// show SCORE_PER_SAFTEY_POINT. Any other type is logged and left in play.
	/// </summary>
	protected void HitScrollingObject(ScrollingObject i_so)
	{
		if (i_so as ScrollingRoadObstacleObject)
		{
			ResetAndRelinquishScrollingObject(i_so);
			
			_lifeIcons[_hitObstacleCount].SetLifeLost();
			
			_hitObstacleCount++;
			
			_vehicleController.FlashCar(2);
			
			soundManager.PlaySound(SoundType.CRASH);
			
			Vector3 curPos = this._floatingTextRed.transform.position;
			Vector3 nextPos = this._vehicleController.GetVehiclePosition();
			curPos.x = nextPos.x;
			curPos.y = nextPos.y;
			this._floatingTextRed.transform.position = curPos;
			this._floatingTextRed.displayFloatingText("" + DrivingSuccessPanel.SCORE_PER_HIT);
			
			// A third hit ends the run at once with the failure panel; EndGame leaves _paused
			// true, so the success path in Update never runs.
			if (_hitObstacleCount >= 3)
			{
				EndGame();
				UIPanelManager.instance.BringIn("DrivingFailurePanel");
				soundManager.PlaySound(SoundType.DRIVING_FAILURE);
				
				GATrackingSingleton.GenericEvent(TrackingEvent.DRIVING_GAME_LOSE);
			}
			
			
			
		}
		else if (i_so as ScrollingCollectableRoadObject)
		{
			ResetAndRelinquishScrollingObject(i_so);
			
			soundManager.PlaySound(SoundType.COLLECT_SAFETY_POINT);
			
			Vector3 curPos = this._floatingTextGreen.transform.position;
			Vector3 nextPos = this._vehicleController.GetVehiclePosition();
			curPos.x = nextPos.x;
			curPos.y = nextPos.y;
			this._floatingTextGreen.transform.position = curPos;
			this._floatingTextGreen.displayFloatingText("" + DrivingSuccessPanel.SCORE_PER_SAFTEY_POINT);
			
			
			_collectedSafetyPointsCount++;
			_safteyPointsText.Text = _collectedSafetyPointsCount + "";
		}
		else
			Debug.LogError("ERROR: could not determine which type of scrolling object was hit.  nothing done");
	}
	
	#endregion
}
