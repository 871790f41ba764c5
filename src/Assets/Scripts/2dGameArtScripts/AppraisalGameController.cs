/*
 * Runs a price-sorting minigame in which ten items are dragged from two side columns onto ten
 * shelf boxes, and a submit checks whether the shelves hold the prices in descending order. Awake
 * finds the shared data objects and records the launch sound volumes. Start wires the buttons,
 * resets state, builds the shelf lists and lays out the scene. An external call to OnBeginGame
 * starts a countdown that Update advances; when it finishes, StartGame subscribes the finger
 * handlers that pick up, drag and drop items. Each submit scores newly correct shelves, and Update
 * brings in the success panel after a win or a skip.
 */
using System.Collections;
using UnityEngine;
using System;
using System.Collections.Generic;

public class AppraisalGameController : MonoBehaviour, IDisposable {
	// Values for the game states
	
	private const int GAME_LENGTH = 90000; 
	// ( 90 Seconds ) Length of the game timer
	
	private const int TIME_TO_WAIT_AT_END = 2100; 
	// ( 2.1 seconds ) Time between board ending and Success Panel coming up
	private const int COUNTDOWN_LENGTH = 6000; 
	// ( 6.0 seconds ) Time between the scene loading and the main logic starting
	
	private const int BONUS_COLOR = 0x33FF33;
	
	/// <summary>
	/// Starts from the static round-one score on every reset or restart, and grows with each shelf
	/// that onAppraise scores.
	/// </summary>
	private int _currentScore;
	/// <summary>
	/// Counts submits so far; getScoreForShelf uses it as the row of its score table, so later
	/// submits earn less per shelf.
	/// </summary>
	private int _numAttempts;
	
	[SerializeField] private FloatingTextController _floatingTextRed;
	[SerializeField] private FloatingTextController _floatingTextGreen;

    /// <summary>
    /// The three lists are parallel: box i, check mark i and item i are laid out together, and code
    /// indexes each of them from 0 to 9, so each list needs at least ten entries.
    /// </summary>
    [SerializeField] private List<GameObject> _allBoxes;
    [SerializeField] private List<GameObject> _allItems;
    [SerializeField] private List<GameObject> _allChecks;
    
	[SerializeField] private UIButton _pauseButton;
	[SerializeField] private UIButton _muteOnButton;
	[SerializeField] private UIButton _muteOffButton;
	[SerializeField] private UIButton _submitButton;
	[SerializeField] private UIButton _skipButton;
	[SerializeField] private UIButton _learnButton;
	
	[SerializeField] private PackedSprite _gameBackground;
	[SerializeField] private PackedSprite _topBar;
	
	[SerializeField] private Transform topBarContents, introAnimParent;
	
	/// <summary>
	/// Whole milliseconds since the current phase began; it is zeroed when the countdown starts and
	/// again when play starts, so the countdown and end-delay checks measure from those points.
	/// </summary>
	private int _elapsedGameTime;
	
	/// <summary>
	/// Shelf i holds the index of the item placed on it, or -1 when the shelf is empty.
	/// </summary>
	private List<int> _boxContents;
	/// <summary>
	/// Expected price for each shelf, highest first; onAppraise compares against it by price, so
	/// items with equal prices are interchangeable.
	/// </summary>
	private List<int> _intendedContents;
	/// <summary>
	/// Index into _allItems of the item being dragged, or -1 when nothing is held.
	/// </summary>
	private int _heldItem;
	private bool _hasMovedMouse;
	/// <summary>
	/// Shelf the held item was lifted from, or -1 if it came from its home spot; putCurrentItemDown
	/// moves a displaced occupant to this shelf.
	/// </summary>
	private int _swapWithPosition;
	private bool _submittedWin;
	
	/// <summary>
	/// Elapsed-time mark at which Update brings in the success panel; set once when the game starts
	/// ending.
	/// </summary>
	private int _showSuccessPanelTime;
	private int _gameTimeAtLastUpdate;

	private bool _gameEnding;
	
	private SoundFXManager soundManager;
	private float _musicVolumeAtLaunch;
	private float _fxVolumeAtLaunch;
	private bool _mutedSound = false;
	
	[SerializeField] private SpriteText _countdownText;
	[SerializeField] private SpriteText _scoreText;
	[SerializeField] private SpriteText _guessesText;
	
    /// <summary>
    /// Set by the skip button and read by Update to end the game at once; as a static it outlives
    /// the scene, so ResetGame clears it.
    /// </summary>
    public static bool usedSkip = false;
    /// <summary>
    /// Carries the score from an earlier round into this one; SetRoundOneScore must set it before
    /// ResetGame runs for it to count.
    /// </summary>
    private static int _roundOneScore;
	
	private GameObject introAnimation;
	
	private Camera ezcam;
	
	private GameObject cam2obj;
	private Camera cam2;
	
    /// <summary>
    /// Ratio of the camera's world size to the 750 by 550 layout grid, used to scale colliders and
    /// sprites.
    /// </summary>
    private float widthFactor;
    private float heightFactor;
    private float screenWidth;
    private float screenHeight;
    
	
	/// <summary>
	/// Finds the shared data model and connector by scene path when no reference is set, and
	/// captures the sound manager's volumes so that MuteSound can restore them later.
	/// </summary>
	private void Awake() {
		if( _globalDataModel == null ) {
			_globalDataModel = GameObject.Find( "Data Model/GlobalDataModel" ).GetComponent<GlobalDataModel>();
		}
		if( _globalDataModel == null ) {
			Debug.LogError( "GlobalDataModel not set and not found." );
		}
		
		if( _fbConnector == null ) {
			_fbConnector = GameObject.Find( "Data Model/BraveBexFacebookConnector" ).GetComponent<BraveBexFacebookConnector>();
		}
		if( _fbConnector == null ) {
			Debug.LogError( "BraveBexFacebookConnector not found." );
		}
		
		
		
		// We need the soundFXManager
		GameObject soundObj = GameObject.Find( "SoundFXManager" );
		if( soundObj != null ) {
			soundManager = soundObj.GetComponent<SoundFXManager>();
		}
		// These launch volumes are what MuteSound(false) restores, so unmuting returns to the
		// levels the scene started with, not to full volume.
		if( soundManager != null ) {
			
			// Set the music volume
			_musicVolumeAtLaunch = soundManager.GetMusicVolume();
			_fxVolumeAtLaunch = soundManager.fxVolume;
		}
		else {
			Debug.Log( "Could not find soundManager for SettingsPanel.  Gui Components that use it won't work." );
		}
		

        print("The device resolution is: " + Screen.width + " x " + Screen.height);
		_initialized = false;
		
		_gameEnding = false;
		
	}
	
	/// <summary>
	/// Runs as a coroutine so the setup can be spread over frames: buttons are wired at once, state
	/// is reset after one frame, and layout happens after a second frame. The game stays paused
	/// until OnBeginGame starts the countdown.
	/// </summary>
	IEnumerator Start() {
		
		//INITIALIZE THE BUTTONS
		MuteSound(false);
		
		_pauseButton.AddInputDelegate(OnPauseButtonPressed);
		_muteOnButton.AddInputDelegate(OnMuteOnButtonPressed);
		_muteOffButton.AddInputDelegate(OnMuteOffButtonPressed);
		_submitButton.AddInputDelegate(OnSubmitButtonPressed);
		_skipButton.AddInputDelegate(OnSkipButtonPressed);

        _gameEnding = false;
        
        _paused = true;
        
        _doCountdown = false;
        
        GameObject cam2obj = GameObject.Find("Camera2");
        if (cam2obj != null) {
        	cam2 = cam2obj.GetComponent<Camera>();
        }
        yield return 0;
        
        // ResetGame runs before _boxContents is created below, which is why ResetGame checks that
        // list for null.
        ResetGame();
        
        _boxContents = new List<int>();
        _intendedContents = new List<int>();
        // Ten shelves, all empty (-1); the intended prices start at zero and are filled in during
        // layout.
        for( int i = 0 ; i < 10 ; i++ ) {
        	_boxContents.Add(-1);
        	_intendedContents.Add(0);
        }
        
        yield return 0;
        setInitialPositionsForEverything();
        
        
		
	}
	
	/// <summary>
	/// Sizes and places every box, check mark and item from positions on a 750 by 550 grid, loads
	/// the ten items' data, and derives the expected shelf order from their prices. It needs the
	/// EZGui camera and at least ten entries in each list and in the item data.
	/// </summary>
	private void setInitialPositionsForEverything() {
		
		ezcam = GameObject.Find("House GUI/EZGui Camera").GetComponent<Camera>();
	
		// For an orthographic camera, orthographicSize is half the visible height, so doubling it
		// gives the full height in world units; width then follows from the aspect ratio.
		screenHeight = ezcam.orthographicSize * 2.0f;
    	screenWidth = ezcam.aspect * screenHeight;
        
        
        print("The orthographic camera is: " + screenWidth + " x " + screenHeight);
        
        _gameBackground.SetSize(screenWidth, screenHeight);
        
        
        // With a world height of 10 and width of 15, widthFactor is 15/750 = 0.02 and heightFactor
        // is 10/550 ≈ 0.0182.
        widthFactor = screenWidth / 750.0f;
        heightFactor = screenHeight / 550.0f;
        print ("SCALE FACTORS: " + widthFactor + ", " + heightFactor + ", " + _gameBackground.height);
        
        int i = 0;
        for( i = 0 ; i < 10 ; i++ ) {
        	_allBoxes[i].GetComponent<BoxCollider>().size = new Vector3(80 * widthFactor, 80 * heightFactor, 1);
        }
        
		// Boxes form two rows of four, at grid y 110 and 251, and a bottom row of two, at y 376,
		// centred beneath the middle pair.
		SetPositionInFlashCoordinates( _allBoxes[0], 110.0f, (80.0f * widthFactor) / 2.0f, 110.0f, (80.0f * heightFactor ) / 2.0f );
		SetPositionInFlashCoordinates( _allBoxes[1], 250.0f, (80.0f * widthFactor) / 2.0f, 110.0f, (80.0f * heightFactor ) / 2.0f );
		SetPositionInFlashCoordinates( _allBoxes[2], 390.0f, (80.0f * widthFactor) / 2.0f, 110.0f, (80.0f * heightFactor ) / 2.0f );
		SetPositionInFlashCoordinates( _allBoxes[3], 530.0f, (80.0f * widthFactor) / 2.0f, 110.0f, (80.0f * heightFactor ) / 2.0f );
		SetPositionInFlashCoordinates( _allBoxes[4], 110.0f, (80.0f * widthFactor) / 2.0f, 251.0f, (80.0f * heightFactor ) / 2.0f );
		SetPositionInFlashCoordinates( _allBoxes[5], 250.0f, (80.0f * widthFactor) / 2.0f, 251.0f, (80.0f * heightFactor ) / 2.0f );
		SetPositionInFlashCoordinates( _allBoxes[6], 390.0f, (80.0f * widthFactor) / 2.0f, 251.0f, (80.0f * heightFactor ) / 2.0f );
		SetPositionInFlashCoordinates( _allBoxes[7], 530.0f, (80.0f * widthFactor) / 2.0f, 251.0f, (80.0f * heightFactor ) / 2.0f );
		SetPositionInFlashCoordinates( _allBoxes[8], 250.0f, (80.0f * widthFactor) / 2.0f, 376.0f, (80.0f * heightFactor ) / 2.0f );
		SetPositionInFlashCoordinates( _allBoxes[9], 390.0f, (80.0f * widthFactor) / 2.0f, 376.0f, (80.0f * heightFactor ) / 2.0f );
		
		for( i = 0 ; i < 10 ; i++ ) {
			_allChecks[i].GetComponent<PackedSprite>().Hide(true);
		}

		// Each check mark sits a little left of and below its box, in the same two-rows-then-two
		// layout, and starts hidden until a submit reveals it.
		SetPositionInFlashCoordinates( _allChecks[0], 102.0f, 23.0f, 142.0f, 23.0f );
		SetPositionInFlashCoordinates( _allChecks[1], 242.0f, 23.0f, 142.0f, 23.0f );
		SetPositionInFlashCoordinates( _allChecks[2], 382.0f, 23.0f, 142.0f, 23.0f );
		SetPositionInFlashCoordinates( _allChecks[3], 522.0f, 23.0f, 142.0f, 23.0f );
		SetPositionInFlashCoordinates( _allChecks[4], 102.0f, 23.0f, 283.0f, 23.0f );
		SetPositionInFlashCoordinates( _allChecks[5], 242.0f, 23.0f, 283.0f, 23.0f );
		SetPositionInFlashCoordinates( _allChecks[6], 382.0f, 23.0f, 283.0f, 23.0f );
		SetPositionInFlashCoordinates( _allChecks[7], 522.0f, 23.0f, 283.0f, 23.0f );
		SetPositionInFlashCoordinates( _allChecks[8], 242.0f, 23.0f, 408.0f, 23.0f );
		SetPositionInFlashCoordinates( _allChecks[9], 382.0f, 23.0f, 408.0f, 23.0f );
		
		List<AtticGameController.Item_Placement> tenThings = AtticGameController.getTenThings();
		
		// Items use the smaller scale factor so they stay square; with the factors above, 70 ×
		// 0.0182 ≈ 1.27 world units per side.
		float smallerFactor = widthFactor > heightFactor ? heightFactor : widthFactor;
		float itemPixels = 70 * smallerFactor;
		
		
		
		for( i = 0 ; i < 10 ; i++ ) {
			VaultThing vt = _allItems[i].GetComponent<VaultThing>();
			// The rest of the code indexes _allItems by getNumber(), so each item's number has to
			// match its position i in the list.
			vt.setGraphics(tenThings[i].number + 1, i);
			vt.price = tenThings[i].price;
			vt.itemname = tenThings[i].name;
			
			vt.GetComponent<BoxCollider>().size = new Vector3(itemPixels, itemPixels, 1);
			vt.GetComponent<PackedSprite>().SetSize(itemPixels, itemPixels);
			

			// Each item's price is copied into the expected list here; the sort below then turns
			// those prices into the per-shelf order.
			_intendedContents[i] = tenThings[i].price;
		}
		
		// Sorting ascending and then reversing leaves the prices in descending order, so shelf 0
		// expects the most expensive item.
		_intendedContents.Sort();
		_intendedContents.Reverse();
		print ("Intended Shelf Contents: " + _intendedContents);
		
		// Items start in two columns of five on the right side of the grid, at x 645 and 715.
		SetPositionInFlashCoordinates( _allItems[0], 645.0f, itemPixels, 145.0f, itemPixels );
		SetPositionInFlashCoordinates( _allItems[1], 645.0f, itemPixels, 215.0f, itemPixels );
		SetPositionInFlashCoordinates( _allItems[2], 645.0f, itemPixels, 285.0f, itemPixels );
		SetPositionInFlashCoordinates( _allItems[3], 645.0f, itemPixels, 355.0f, itemPixels );
		SetPositionInFlashCoordinates( _allItems[4], 645.0f, itemPixels, 425.0f, itemPixels );
		SetPositionInFlashCoordinates( _allItems[5], 715.0f, itemPixels, 145.0f, itemPixels );
		SetPositionInFlashCoordinates( _allItems[6], 715.0f, itemPixels, 215.0f, itemPixels );
		SetPositionInFlashCoordinates( _allItems[7], 715.0f, itemPixels, 285.0f, itemPixels );
		SetPositionInFlashCoordinates( _allItems[8], 715.0f, itemPixels, 355.0f, itemPixels );
		SetPositionInFlashCoordinates( _allItems[9], 715.0f, itemPixels, 425.0f, itemPixels );
		
		// Home positions are recorded only after the items are placed, so goBackHome returns each
		// item to its spot in these columns.
		for(i = 0 ; i < 10 ; i++ ) {
			VaultThing vt = _allItems[i].GetComponent<VaultThing>();
			vt.setHomePosition();
		}
        
	}
	
	
	/// <summary>
	/// Converts a point on the 750 by 550 grid, where y grows downward from the top-left corner, to
	/// centred world coordinates, keeping the target's z. With a world size of 15 by 10, grid point
	/// (110, 110) becomes x = 15·110/750 − 7.5 = −5.3 and y = 5 − 10·110/550 = 3.
	/// </summary>
	protected void SetPositionInFlashCoordinates( GameObject target, float x, float width, float y, float height) {
		float screenHeight = ezcam.orthographicSize * 2.0f;
    	float screenWidth = ezcam.aspect * screenHeight;
    	
    	float newPosX = screenWidth * x / 750.0f;
    	newPosX -= screenWidth / 2.0f;
    	float newPosY = screenHeight * y / 550.0f;
    	// The grid's y grows downward while world y grows upward, so the value is subtracted from
    	// the top edge.
    	newPosY = screenHeight / 2.0f - newPosY;

    	target.transform.position = new Vector3(newPosX, newPosY, target.transform.position.z);
	}
	
	
	/// <summary>
	/// Drops the references to the shared data model and connector; OnDestroy calls it.
	/// </summary>
	public void Dispose() {
		//delete object dependencies. If child objects call Dispose methods within here as needed
		_globalDataModel = null;
		_fbConnector = null;
	}
	
	
	/// <summary>
	/// Unhooks the button delegates and the finger handlers so that no callbacks reach this
	/// destroyed object, and restores the launch volumes.
	/// </summary>
	private void OnDestroy() {
		
		Dispose(); // Enough to use our dispose for cleanUp
		
		//REMOVE BUTTONS
		_pauseButton.RemoveInputDelegate(OnPauseButtonPressed); 
		_muteOnButton.RemoveInputDelegate(OnMuteOnButtonPressed); 
		_muteOffButton.RemoveInputDelegate(OnMuteOffButtonPressed);
		_submitButton.RemoveInputDelegate(OnSubmitButtonPressed);
		_skipButton.RemoveInputDelegate(OnSkipButtonPressed);
		
		removeListenersFromThings();
		MuteSound(false);
		
		
	}
	
	#region Button Events
	
	/// <summary>
	/// Accepts only tap events whose target is an enabled UIButton; other pointer events reach the
	/// handlers but are ignored.
	/// </summary>
	private bool IsValidButtonPress( ref POINTER_INFO ptr ) {
		
		if( ptr.evt != POINTER_INFO.INPUT_EVENT.TAP ) {
			return false;
		}
		UIButton button = ptr.targetObj as UIButton;
		if( button == null || !button.enabled ) {
			return false;
		}
		return true;
	}
	
	private void OnPauseButtonPressed( ref POINTER_INFO ptr ) {
		if( IsValidButtonPress( ref ptr ) ) {
			UIPanelManager.instance.BringIn("PauseAppraisalPanel");
			PauseGame();
		}
	}
	
	private void OnSubmitButtonPressed( ref POINTER_INFO ptr ) {
		if( IsValidButtonPress( ref ptr ) ) {
			onAppraise();
		}
	}
	
	private void OnSkipButtonPressed( ref POINTER_INFO ptr ) {
		if( IsValidButtonPress( ref ptr ) ) {
			usedSkip = true;
		}
	}

	/// <summary>
	/// The two mute buttons show opposite states: when muted, the "on" button is visible and the
	/// "off" button is hidden. Volumes drop to zero or return to the values captured in Awake.
	/// </summary>
	private void MuteSound(bool mute) {
		_mutedSound = mute;

		_muteOffButton.Hide(mute);
		_muteOnButton.Hide(!mute);
		if( soundManager != null ) {
			soundManager.SetMusicVolume( mute ? 0 : _musicVolumeAtLaunch );
			soundManager.fxVolume = mute ? 0 : _fxVolumeAtLaunch;
		}
	}

	private void OnMuteOnButtonPressed( ref POINTER_INFO ptr ) {//Turn Music ON
		if( IsValidButtonPress( ref ptr ) ) {
			MuteSound(false);
		}
	}

	private void OnMuteOffButtonPressed( ref POINTER_INFO ptr ) {//Turn Music OFF
		if( IsValidButtonPress( ref ptr ) ) {
			MuteSound(true);
		}
	}

	/// <summary>
	/// Sets both the control flag and the visual state, so that the button looks disabled as well
	/// as ignoring input.
	/// </summary>
	private void SetPauseButtonEnabled( bool enabled ) {
		if( enabled ) {
			_pauseButton.controlIsEnabled = true;
			_pauseButton.SetState( (int)UIButton.CONTROL_STATE.NORMAL );
		}
		else {
			_pauseButton.controlIsEnabled = false;
			_pauseButton.SetState( (int)UIButton.CONTROL_STATE.DISABLED );
		}
	}

	/// <summary>
	/// Shows "3", zeroes the timer and unpauses so that Update begins counting toward
	/// COUNTDOWN_LENGTH. Update returns early while paused, so the countdown only advances once
	/// _paused is false. The intro prefab is loaded from Resources and the board is hidden until
	/// Update destroys the intro.
	/// </summary>
	protected void StartCountdown() {
		_countdownText.Hide(false);
		_countdownText.Text = "3";
		
		_elapsedGameTime = 0;
		SetPauseButtonEnabled( false );
		_gameEnding = false;
        
        _doCountdown = true;
        _paused = false;
        
		//Animate Vault Intro
		UnityEngine.Object introAnimPrefab = Resources.Load("AtticGame/VaultIntroAnim");
		introAnimation = (GameObject)Instantiate(introAnimPrefab);
		print ("Intro animation is: " + introAnimation);
		introAnimation.transform.parent = introAnimParent;
		introAnimation.transform.position = new Vector3(0, -50, 150);
		hideGame(true);
	}
	
	public void OnBeginGame() {
		StartCountdown();
	}
	
	/// <summary>
	/// Called by CountdownComplete. It enables pausing, restarts the timer and subscribes the
	/// finger handlers, so items can be dragged only from this point on.
	/// </summary>
	protected void StartGame() {
		SetPauseButtonEnabled( true );
		
		_gameEnding = false;
		
		_paused = false;
		_doCountdown = false;
		
		_elapsedGameTime = 0;
        
        //CREATE CLICK HANDLERS
        addListenersToThings();
	}
	
	public void ResumeGame() {
		_paused = false;
		soundManager.PlaySound(SoundType.ENGINE_REV);
	}
	
	protected void PauseGame() {
		_paused = true;
		
	}
	
	protected void EndGame() {
		_paused = true;
		_gameEnding = true;
        SetPauseButtonEnabled( false );
		MuteSound(false);
	}
	
	
	/// <summary>
	/// The top bar's contents are moved to y 10000, far off screen, rather than hidden, and are
	/// brought back to y 140 beside the left edge. Hiding also covers the background, the skip and
	/// submit buttons, and all ten items.
	/// </summary>
	protected void hideGame (bool hide) {
		_gameBackground.Hide (hide);
		_topBar.Hide (hide);
		_skipButton.Hide (hide);
		_submitButton.Hide (hide);
		
		float topBarPos = !hide ? 140 : 10000;
		
		topBarContents.transform.position = new Vector3(screenWidth / -2.0f + 5.0f, topBarPos, 5);
		
        for (int q = 0; q < 10; q++) {
        	_allItems[q].GetComponent<PackedSprite>().Hide (hide);
        }
	}
	
	/// <summary>
	/// Clears the shelves and finger handlers through ResetGame and removeListenersFromThings, then
	/// sends every item home unplaced and hides all check marks. Play resumes only after StartGame
	/// adds the handlers again.
	/// </summary>
	public void RestartGame() {
				
		ResetGame();
		removeListenersFromThings();
		
		// Set the game timers
		_elapsedGameTime = 0;
		_currentScore = _roundOneScore;
		_numAttempts = 0;
		
		_guessesText.Text = "0";
		_scoreText.Text = "0";
		
		SetPauseButtonEnabled( false );
		_elapsedGameTime = 0;
		_gameEnding = false;
        
        for( int i = 0 ; i < 10 ; i++ ) {
    		_allItems[i].GetComponent<VaultThing>().unplaceMe();
            _allItems[i].GetComponent<VaultThing>().goBackHome();
            _allChecks[i].GetComponent<PackedSprite>().Hide(true);
            
        }

	}
	
	/// <summary>
	/// Hides the countdown text and hands over to StartGame, which zeroes the timer again so that
	/// play time starts at 0.
	/// </summary>
	private void CountdownComplete() {
		_countdownText.Hide(true);
		
		_elapsedGameTime = 0;
		_doCountdown = false;
		
		StartGame();
	}
	
	/// <summary>
	/// Returns every piece of drag, score and end state to its starting value and shows the
	/// instructions panel. The game stays paused until the countdown starts.
	/// </summary>
	protected void ResetGame() {

		_guessesText.Text = "0";
		SetPauseButtonEnabled( false );
		
		_elapsedGameTime = 0;
		_paused = true;
		_gameEnding = false;
		_heldItem = -1;
		_swapWithPosition = -1;
		_hasMovedMouse = false;
		_submittedWin = false;

        usedSkip = false;
        
		_currentScore = _roundOneScore;
		_numAttempts = 0;
		_scoreText.Text = "" + _currentScore;
		_guessesText.Text = "" + _numAttempts;
		
		// On the first call, from Start, the shelf list does not exist yet, so the shelves are
		// cleared only on later calls.
		if( _boxContents != null ) {
        	for( int i = 0 ; i < 10 ; i++ ) {
	        	_boxContents[i] = -1;
        	}
		}
        UIPanelManager.instance.BringIn("AppraisalInstructionsPanel");

	}
	
	public static void SetRoundOneScore(int score) {
		_roundOneScore = score;
	}
	
	/// <summary>
	/// Formats milliseconds as minutes and zero-padded seconds, dropping fractions: 75500 becomes
	/// 75.5 s, then 1 minute with 15.5 left, giving "1:15"; 65000 gives "1:05". Zero or negative
	/// input gives "0:00".
	/// </summary>
	public string GetTimeString(int milliseconds) {
		float time = milliseconds / 1000f;
		if(time <= 0) {
			return "0:00";
		}
		
		int min = 0;
		int sec = 0;
		
		float remaining = time;
		
		while( remaining >= 60 ) {
			min++;
			remaining -= 60;
		}
		sec = Mathf.FloorToInt( remaining );
		
		string timeString = string.Empty;
		timeString += min + ":";
		if( sec < 10 ) {
			timeString += "0";
		}
		timeString += string.Empty + sec;
		return timeString;
	}
	
	#endregion
	
	private bool _initialized;
	
	private bool _doCountdown;
	
	private bool _paused;
	
	private bool _firstTime;
	
	public AppraisalGameController() {
		
	}
	
	GlobalDataModel _globalDataModel;
	
	BraveBexFacebookConnector _fbConnector;
	
	
	/// <summary>
	/// Does nothing while paused. Otherwise it advances the phase timer and either runs the
	/// countdown or, during play, refreshes the labels and handles the end of the game.
	/// </summary>
	private void Update() {
		

		if(_paused) {
            return;
        }
        
        // Frame time is floored to whole milliseconds; a 0.0167 s frame adds 16.
        _elapsedGameTime += Mathf.FloorToInt(Time.deltaTime * 1000);
        
        if(_doCountdown) {
            //trigger the start of the game
            if(_elapsedGameTime >= COUNTDOWN_LENGTH) {
                CountdownComplete();
                if (introAnimation != null) {
                	Destroy(introAnimation);
	                introAnimation = null;
	                hideGame (false);
                }
            }
            else {//update the countdown every second (ish)
                // Whole seconds left, floored: at 2500 ms elapsed, (6000 − 2500) / 1000 = 3.5
                // gives "3"; at 5200 ms it is 0, which shows "GO!". Above 3 the text is blank.
                int curTime = Mathf.FloorToInt((float)(COUNTDOWN_LENGTH - _elapsedGameTime) / 1000);
                if(curTime <= 3) {
                	if (curTime == 0) {
	                    _countdownText.Text = "GO!";
					}
					else {
                    	_countdownText.Text = curTime + "";
                    }
                    // The intro is removed and the board shown as soon as the remaining time drops
                    // to 3 seconds or less, which happens once more than 2000 ms have passed.
                    if (introAnimation != null) {
                    	Destroy(introAnimation);
	                    introAnimation = null;
	                    hideGame (false);
                    }
                }
                else {
                	_countdownText.Text = string.Empty;
                }
            }
        }
        else {
            //update label and token timer displays
            _scoreText.Text = "" + _currentScore;
            _guessesText.Text = "" + _numAttempts;
            
            //check if we need to end the game
            if(_gameEnding || _submittedWin || usedSkip ) { 
            	if (!_gameEnding) {
                	_gameEnding = true;
                	_showSuccessPanelTime = _elapsedGameTime + TIME_TO_WAIT_AT_END;
                	if (usedSkip) {
                		// A skip sets the panel time to 0, which elapsed time has already reached,
                		// so the panel appears on this frame.
                		_showSuccessPanelTime = 0;
                	}
                }
              	//throw up the success panel after the buffer is reached
                if(_elapsedGameTime >= _showSuccessPanelTime) {
                    _paused = true;
                    
					EndGame ();
                    AppraisalSuccessPanel.SetStats( _currentScore );
                    UIPanelManager.instance.BringIn("AppraisalSuccessPanel");
                }
            }
        }
	}
	
	/// <summary>
	/// Only the first finger counts, and taps are ignored while paused. A ray through the EZGui
	/// camera's culling layers reaches every VaultThing under the finger, and each one it hits goes
	/// to mouseDownOnThing.
	/// </summary>
	public void FingerGestures_OnFingerDown(int fingerIndex, Vector2 fingerPos) {
		if (fingerIndex != 0 || _paused) {
        	return; // skip mouse events coming from multiple fingers, and touches while the game is paused
        }
        Ray ray = ezcam.ScreenPointToRay(new Vector3(fingerPos.x, fingerPos.y, 0.0f));
   		RaycastHit[] hits;
   		hits = Physics.RaycastAll(ray, Mathf.Infinity, ezcam.cullingMask);
   		
   		
		foreach(RaycastHit hit in hits)
		{
		    VaultThing thing = hit.collider.gameObject.GetComponent<VaultThing>();
			if (thing) {
				mouseDownOnThing(thing);
			}
		}
	}
	
	/// <summary>
	/// Unlike finger down, this runs even while paused, so an item held at that moment is still
	/// dropped or sent home. _heldItem is cleared at the end in every case.
	/// </summary>
	public void FingerGestures_OnFingerUp(int fingerIndex, Vector2 fingerPos, float timeHeld) {
		if (fingerIndex != 0) {
        	return; // skip mouse events coming from multiple fingers
        }
        
        Ray ray = ezcam.ScreenPointToRay(new Vector3(fingerPos.x, fingerPos.y, 0.0f));
   		RaycastHit[] hits;
   		hits = Physics.RaycastAll(ray, Mathf.Infinity, ezcam.cullingMask);
   		
   		int boxNum = -1;
		// If several boxes lie under the finger, the last one in the hit list wins, because the
		// break only leaves the inner search.
		foreach(RaycastHit hit in hits)
		{
			print ("Mouse release on: " + hit.collider.gameObject.name);
			for (int i = 0 ; i < 10 ; i++) {
				if (_allBoxes[i].collider == hit.collider) {
					print ("FOUND A BOX!");
					boxNum = i;
					break;
				}
			}
		}
		
		if (boxNum != -1) {
			mouseUpOnBox(boxNum);
		}
		else if (_heldItem != -1) {
			_allItems[_heldItem].GetComponent<VaultThing>().goBackHome();
		}
		
		_heldItem = -1;
	}
	
	/// <summary>
	/// Moves the held item so its centre follows the finger. Any movement by the first finger sets
	/// _hasMovedMouse.
	/// </summary>
	private void FingerGestures_OnFingerMove(int fingerIndex, Vector2 fingerPos) {
		
		if (fingerIndex == 0)
        {
        	float screenHeight = ezcam.orthographicSize * 2.0f;
    		float screenWidth = ezcam.aspect * screenHeight;
    	
			_hasMovedMouse = true;

			if( _heldItem != -1 ) {
				//mouse move!
				float newx = (screenWidth * fingerPos.x) / Screen.width;
				newx -= screenWidth / 2.0f;
				float newy = (screenHeight * fingerPos.y) / Screen.height;
				newy -= screenHeight / 2.0f;
				
				_allItems[_heldItem].transform.position = new Vector3(newx, newy, _allItems[_heldItem].transform.position.z);
			}
        }
        
        
	}
	
	
	/// <summary>
	/// Subscribes to static FingerGestures events, so the matching removal must run before this
	/// object is destroyed or the game is restarted.
	/// </summary>
	protected void addListenersToThings() {
		print ("Adding listeners to things...");
		FingerGestures.OnFingerDown += FingerGestures_OnFingerDown;
		FingerGestures.OnFingerUp += FingerGestures_OnFingerUp;
		FingerGestures.OnFingerMove += FingerGestures_OnFingerMove;
	}
	
	protected void removeListenersFromThings() {
		print ("Removing listeners from things...");
		FingerGestures.OnFingerDown -= FingerGestures_OnFingerDown;
		FingerGestures.OnFingerUp -= FingerGestures_OnFingerUp;
		FingerGestures.OnFingerMove -= FingerGestures_OnFingerMove;
	}
	
	
	/// <summary>
	/// Items marked final, which are already scored, are locked: touching one plays the
	/// wrong-placement sound and changes nothing.
	/// </summary>
	protected void mouseDownOnThing(VaultThing t) {
		if (t.isFinal()) {
			//cannot hold the object and you cannot swap positions with it
			if (_heldItem == -1) {
				print ("Trying to pick up a correct item. Don't do that.");
			}
			else {
				print ("Trying to swap with a correct item. Don't do that.");
			}
			
			soundManager.PlaySound (SoundType.JIGSAW_PLACEWRONG);
			return;
		}
		
		// Starting a drag resets the swap origin and the movement flag, then records the touched
		// item as held.
		if (_heldItem == -1) {
			_swapWithPosition = -1;
			_hasMovedMouse = false; //reset whether we've moved the mouse around
			_heldItem = t.getNumber();
			print ("Now held item is " + _heldItem);
			// If the item was on a shelf, that shelf is emptied and its check mark hidden, and the
			// shelf is remembered as the swap origin.
			for (int i = 0 ; i < 10 ; i++) {
				if (_boxContents[i] == t.getNumber()) {
					t.unplaceMe();
					_swapWithPosition = i;
					_boxContents[i] = -1;
					_allChecks[i].GetComponent<PackedSprite>().Hide(true);
					print ("Picked up an item from shelf " + _swapWithPosition);
				}
			}
		}
		else {
			// When an item is already held, a second press sends the held item back home.
			_allItems[_heldItem].GetComponent<VaultThing>().goBackHome();
		}
	}
	
	
	/// <summary>
	/// Any release over a box with an item held is passed to putCurrentItemDown, whether or not the
	/// finger moved.
	/// </summary>
	protected void mouseUpOnBox(int boxNum) {
		print ("Mouse released on box " + boxNum);
		if (_heldItem != -1) {
			if (_hasMovedMouse) {
				putCurrentItemDown(boxNum);
			}
			else {
				putCurrentItemDown(boxNum);
			}
		}
	}
	
	/// <summary>
	/// Checks all ten shelves and shows a mark on each filled one, either a tick or a direction
	/// frame. The first time a shelf is correct, it is scored and its item locked as final. An
	/// empty or wrong shelf means no win; a full correct board sets _submittedWin for Update to end
	/// the game.
	/// </summary>
	protected void onAppraise() {
		print ("APPRAISE TIME!");
		int i;
		bool hasMismatch = false;
		
		for (i = 0 ; i < 10 ; i++) {
			_allChecks[i].GetComponent<PackedSprite>().Hide(true);
		}
		
		// Counts shelves newly scored in this pass, whether or not they sit side by side; it
		// selects the column of the score table, so each further new shelf in the same submit
		// earns less.
		int numConsecutiveOrder = 0;
		for (i = 0; i < 10 ; i++) {
			// Empty shelves show no mark but still block the win.
			if (_boxContents[i] == -1) {
				_allChecks[i].GetComponent<PackedSprite>().Hide(true);
				hasMismatch = true;
				continue;
			}
			if (isSlotCorrect(i)) {
				VaultThing vt = _allItems[_boxContents[i]].GetComponent<VaultThing>();
				
				// Items already marked final keep their tick without being scored again on later
				// submits.
				if (!vt.isFinal()) {
					int scoreGain = getScoreForShelf(_numAttempts, numConsecutiveOrder);
					_currentScore += scoreGain;
					numConsecutiveOrder++;
					_floatingTextGreen.transform.localPosition = new Vector3(vt.transform.localPosition.x, vt.transform.localPosition.y, 1);
					_floatingTextGreen.displayFloatingText("" + scoreGain);
					_allItems[_boxContents[i]].GetComponent<VaultThing>().MarkAsFinal();
				}
				
				_allChecks[i].GetComponent<PackedSprite>().Hide(false);
				_allChecks[i].GetComponent<AutoSpriteBase>().PlayAnim(0);
				_allChecks[i].GetComponent<AutoSpriteBase>().SetCurFrame(0);
			}
			else {
				// The frame shows which way the item is off: frame 2 when the shelf expects a
				// higher price than the item has, frame 1 when the item is too expensive for it.
				print ("Slot " + i + " is wrong and needs to move " + (getGtOrLtForSlot(i) ? "left" : "right"));
				_allChecks[i].GetComponent<PackedSprite>().Hide(false);
				_allChecks[i].GetComponent<AutoSpriteBase>().PlayAnim(0);
				_allChecks[i].GetComponent<AutoSpriteBase>().SetCurFrame(getGtOrLtForSlot(i) ? 2 : 1);
				hasMismatch = true;
			}
		}
		
		if (hasMismatch) {
			soundManager.PlaySound (SoundType.JIGSAW_PLACEWRONG);
			print ("Incorrect sorting.");
		}
		else {
			soundManager.PlaySound(SoundType.JIGSAW_PLACECORRECT);
			print ("Correct sorting! You win the game!");
			_submittedWin = true;
		}
        
		// The attempt count rises only after scoring, so the first submit uses row 0 of the score
		// table.
		_numAttempts ++;
		
		_scoreText.text = string.Empty + _currentScore;
		_guessesText.text = string.Empty + _numAttempts;
	}
	
	/// <summary>
	/// Compares by price, not by item identity, so any item with the expected price is correct. The
	/// shelf must be filled, because its entry is used to index _allItems.
	/// </summary>
	protected bool isSlotCorrect(int slot) {
		
		print ("["+ slot+ "] " + _intendedContents[slot] + " = " + _allItems[_boxContents[slot]].GetComponent<VaultThing>().price);
		return _intendedContents[slot] == _allItems[_boxContents[slot]].GetComponent<VaultThing>().price;
	}
	
	/// <summary>
	/// True when the placed item is cheaper than the shelf expects. With expected prices 900 then
	/// 500, an item priced 500 on shelf 0 gives true.
	/// </summary>
	protected bool getGtOrLtForSlot(int slot) {

		return _intendedContents[slot] > _allItems[_boxContents[slot]].GetComponent<VaultThing>().price;
	}
	
	/// <summary>
	/// Rows are attempts and columns are how many shelves have already been newly scored in this
	/// submit, both capped to the table's size. Attempt 1 with 3 earlier shelves clamps to [1, 2] =
	/// 750; attempt 7 clamps to row 4, worth 250.
	/// </summary>
	protected int getScoreForShelf(int attempts, int numConsecutive) {
		int[,] scores ={{1500, 1250, 1000},{1250, 1000, 750},{1000, 750, 500},{500, 500, 500},{250, 250, 250}};
		attempts = attempts > 4 ? 4 : attempts;
		numConsecutive = numConsecutive > 2 ? 2 : numConsecutive;
		return scores[attempts , numConsecutive];
	}
	
	/// <summary>
	/// Drops the held item on a shelf and snaps it to the box's x and y. If the shelf is occupied,
	/// the occupant either swaps to the held item's origin shelf or goes home, unless the occupant
	/// is final, in which case the held item is refused and sent home.
	/// </summary>
	protected void putCurrentItemDown(int boxNum) {
		
		if (_heldItem == -1) {
			print ("putCurrentItemDown() was called with no current item!");
			return;
		}
		
		int destination = boxNum;
		// Dropping onto the shelf that already lists the held item only places it again and snaps
		// it back.
		if (destination != -1 && _boxContents[destination] == _heldItem) {
			print ("Putting " + _heldItem + " back on shelf " + destination);
			_boxContents[destination] = _heldItem;
			
			_allItems[_heldItem].GetComponent<VaultThing>().PlaceMe();
			_allItems[_heldItem].GetComponent<Transform>().position = new Vector3(
				_allBoxes[destination].GetComponent<Transform>().position.x, 
				_allBoxes[destination].GetComponent<Transform>().position.y, 
				_allItems[_heldItem].GetComponent<Transform>().position.z
			);
			
		}
		else {
			if (destination != -1) {
				if (_boxContents[destination] != -1) {
					VaultThing occupant = _allItems[_boxContents[destination]].GetComponent<VaultThing>();
					// A final occupant cannot be displaced, so the held item returns home and the
					// drop ends early.
					if (occupant.isFinal()) {
						print ("Tried to swap onto a finalized shelf. Don't do that.");
						_allItems[_heldItem].GetComponent<VaultThing>().goBackHome();
						_heldItem = -1;
						return;
					}
					
					print ("Shelf " + destination + " was already occupied by $" + occupant.price);
					
					occupant.unplaceMe();
					_boxContents[destination] = -1;
					_allChecks[boxNum].GetComponent<PackedSprite>().Hide(true);
					
					// Example: item 4 lifted from shelf 2 and dropped on shelf 7, which holds item
					// 9, moves item 9 to shelf 2 and item 4 to shelf 7. An item brought from its
					// home column instead sends the occupant home.
					if (_swapWithPosition == -1) {
						//send back OLD item
						occupant.goBackHome();
						print ("Kicked out $" + occupant.price + " and sent it back home.");
					}
					else {
						//else move OLD item to the shelf the held item came from
						_boxContents[_swapWithPosition] = occupant.getNumber();
						occupant.PlaceMe();
						occupant.GetComponent<Transform>().position = new Vector3(
							_allBoxes[_swapWithPosition].GetComponent<Transform>().position.x, 
							_allBoxes[_swapWithPosition].GetComponent<Transform>().position.y, 
							occupant.GetComponent<Transform>().position.z
						);
						print ("Moved $" + occupant.price + " over to shelf " + _swapWithPosition);
					}
				}
				print ("Shelf " + destination + " is now filled by " + _heldItem);
				_boxContents[destination] = _heldItem;
				_allItems[_heldItem].GetComponent<VaultThing>().PlaceMe();
				_allItems[_heldItem].GetComponent<Transform>().position = new Vector3(
					_allBoxes[destination].GetComponent<Transform>().position.x, 
					_allBoxes[destination].GetComponent<Transform>().position.y, 
					_allItems[_heldItem].GetComponent<Transform>().position.z
				);
				
			}
			else {
				_allItems[_heldItem].GetComponent<VaultThing>().goBackHome();
			}
		}
		
		// Clearing the held index here means the next finger-down starts a fresh pickup.
		_heldItem = -1;
	}
	
}
