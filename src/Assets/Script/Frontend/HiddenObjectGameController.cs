/*
 * Runs a timed hidden-object minigame. Item positions and sizes come from an XML placement file,
 * one prefab instance is spawned per placement and rescaled to the camera, and ten non-mask items
 * are picked at random for the player to find. Awake loads the placements and spawns the items;
 * Start yields a frame, resets the UI, yields again, then rescales everything. OnBeginGame picks
 * the targets and starts a four-second countdown driven by Update, after which finger taps are
 * raycast against item colliders. The item lists live in static fields shared by every controller,
 * and a slot set to -1 in _desiredThings marks a found item; the round ends once all ten are -1.
 */
using System;
using System.Globalization;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// One tappable item: tracks whether it has been found, its sprite size and the screen scale used
/// to place it, all filled in by the controller right after the prefab is instantiated.
/// </summary>
public class HiddenThing : MonoBehaviour {
	protected bool _isFound = false;
	public string itemname;
	/// <summary>
	/// Index of this item in the controller's _hiddenThings list, which is the value stored in
	/// _desiredThings.
	/// </summary>
	public int number;
	public int price;

	/// <summary>
	/// Sprite and collider size; set by addGraphic and replaced by tweakDimensions after screen
	/// scaling.
	/// </summary>
	public int myWidth;
	public int myHeight;

	public float myScaleX;
	public float myScaleY;

	/// <summary>
	/// Mask layers are spawned and drawn but never chosen as targets.
	/// </summary>
	public bool isMaskLayer;

	private PackedSprite spr;
	private BoxCollider box;
	/// <summary>
	/// Time.time at which the current blink started.
	/// </summary>
	private float hintTimer;
	public bool showingHintAnimation;

	/// <summary>
	/// Cancelling the hint here matters, because Update would otherwise make the item visible again
	/// when the blink runs out.
	/// </summary>
	public void HideMe() {
		if(spr) {
			spr.Hide(true);
		}
		_isFound = true;
		showingHintAnimation = false;
	}

	public void ShowMe() {
		if(spr) {
			spr.Hide(false);
		}
		_isFound = false;
		showingHintAnimation = false;
	}

	public bool isFound() {
		return _isFound;
	}

	/// <summary>
	/// Starts a three-second blink; the toggling itself happens in Update each frame.
	/// </summary>
	public void doHintAnimation() {
		hintTimer = Time.time;
		showingHintAnimation = true;
	}

	public void Update() {
		if(showingHintAnimation) {
			float hintTime = Time.time - hintTimer;
			if(hintTime >= 3f) {
				showingHintAnimation = false;
				spr.Hide(false);
			} else {
				// Toggles every quarter second: at 0.1 s, (int)0.4 is 0, which is even, so the
				// item is hidden; at 0.3 s, (int)1.2 is 1, so it is shown. Twelve phases fit in
				// the three seconds.
				spr.Hide((int)(hintTime / 0.25) % 2 == 0);
			}
		}
	}

	/// <summary>
	/// Shifts the screen point so the screen centre is the origin, then accepts it when each axis
	/// lies within myWidth or myHeight of the item's scaled centre.
	/// </summary>
	public bool containsPoint(Vector2 p, Camera cam) {
		spr = GetComponent<PackedSprite>();
		Vector3 a = new Vector3(p.x - Screen.width/2, p.y - Screen.height/2, 0);
		Vector3 pos = new Vector3(this.transform.localPosition.x * myScaleX, this.transform.localPosition.y * myScaleY);
		if(itemname=="Compass"){
			print("CENTER "+itemname+" "+pos);
			print("MOUSE "+a);
		}
		float xdiff = (a.x-pos.x)*(a.x-pos.x);
		float ydiff = (a.y-pos.y)*(a.y-pos.y);
		float mw = myWidth*myWidth;
		float mh = myHeight*myHeight;
		
		return xdiff<mw && ydiff<mh;
	}

	/// <summary>
	/// Sizes the sprite and moves it to the GUI layer. The controller's tap raycast only hits
	/// layers in the GUI camera's culling mask.
	/// </summary>
	public void addGraphic(int num, int w, int h) {
		spr = GetComponent<PackedSprite>();
		if(spr) {
			spr.Setup(w, h);
			gameObject.layer = LayerMask.NameToLayer("GUI");
			spr.PlayAnim("main");
			// translateItemFrame returns its argument, so the frame shown is the placement index.
			spr.SetCurFrame(translateItemFrame(num));
			// Each later item gets a smaller z offset (60 for item 0, 59 for item 1), keeping the
			// stacking order of the placement file.
			spr.offset = new Vector3(0, 0, 60 - num);
			
			myWidth = w;
			myHeight = h;
		}
		
		// The collider is sized even when no sprite was found, using whatever myWidth and myHeight
		// already hold.
		box = GetComponent<BoxCollider>();
		box.size = new Vector3(myWidth, myHeight, 1);
	}
	
	/// <summary>
	/// Does nothing unless addGraphic has already found a sprite.
	/// </summary>
	public void tweakDimensions(int w, int h) {
		if(spr) {
			spr.SetSize(w, h);
			
			myWidth = w;
			myHeight = h;		
	
			box = GetComponent<BoxCollider>();
			box.size = new Vector3(myWidth, myHeight, 1);	
		}
	}
	
	public void rememberGlobalScaleFactor(float xscale, float yscale) {
		myScaleX = xscale;
		myScaleY = yscale;	
	}

	public int translateItemFrame(int index) {
		return index;
	}
};

public class HiddenObjectGameController : MonoBehaviour, IDisposable
{
	/// <summary>
	/// One layer entry from the placement XML; number holds the stack attribute, not the list
	/// index.
	/// </summary>
	public struct Item_Placement
	{
		public int x;
		public int y;
		public string name;
		public int price;
		public int layerwidth;
		public int layerheight;
		public int number;
	};

	/// <summary>
	/// Round length in ms. 90000 shows as 1:30 and is also the base for the time bonus.
	/// </summary>
	private const int TIME_BONUS_LENGTH = 90000;
	private const int SPEED_BAR_WIDTH = 128;
	/// <summary>
	/// Delay in ms between completing the round and showing the success panel.
	/// </summary>
	private const int TIME_TO_WAIT_AT_END = 2100;
	private const int BONUS_COLOR = 0x33ff33;
	/// <summary>
	/// Countdown length in ms; the digits run 3, 2, 1, GO! during it.
	/// </summary>
	private const int COUNTDOWN_LENGTH = 4000;

	[SerializeField] private FloatingTextController _floatingTextRed;
	[SerializeField] private FloatingTextController _floatingTextGreen;
	
	/// <summary>
	/// Shared by every instance. Awake rebuilds _hiddenThings, and InitializeNewItems rebuilds the
	/// two index lists.
	/// </summary>
	private static List<HiddenThing> _hiddenThings;
	/// <summary>
	/// The ten target indexes into _hiddenThings. A found target's slot becomes -1 rather than
	/// being removed, so the list keeps ten entries during play.
	/// </summary>
	private static List<int> _desiredThings;
	private static List<int> _theTenThings;
	
	[SerializeField] private PackedSprite _gameBackground;

	[SerializeField] private PackedSprite _topBar;
	[SerializeField] private PackedSprite _lowerBar;
	[SerializeField] private UISlider _speedBar;							//	speed	
	[SerializeField] private UIButton _pauseButton;
	[SerializeField] private UIButton _muteOnButton;	
	[SerializeField] private UIButton _muteOffButton;	
	[SerializeField] private UIButton _hintButton;
	[SerializeField] private SpriteText _countdownText;
	[SerializeField] private SpriteText _scoreText;							//	score			
	[SerializeField] private SpriteText _timeText;							//	remaining time
	[SerializeField] private List<SpriteText> _names;						//	names

	[SerializeField] private Transform hiddenObjectParent;
	[SerializeField] private Transform topBarContents;
	
	/// <summary>
	/// Reset to zero by both ResetGame and RestartGame.
	/// </summary>
	public static int _currentScore = 0;
	/// <summary>
	/// Game-clock time in ms of the previous find, the baseline for speed scoring.
	/// </summary>
	private int _timeOfLastFind;
	
	private SoundFXManager soundManager;
	private float _musicVolumeAtLaunch;
	private float _fxVolumeAtLaunch;
	private bool _mutedSound;
	/// <summary>
	/// Milliseconds added by Update while not paused. It counts through the countdown, then
	/// restarts from zero for the round.
	/// </summary>
	private int _elapsedGameTime;
	private int _showSuccessPanelTime;
	private int _gameTimeAtLastUpdate;
	private bool needsLowResHacks = false;

	//	need to modify speed bar size/shape since UI is NON FLUID.
	//	these values will help with the process
	Camera ezcam;
	GameObject cam2obj;
	Camera cam2;
	
	private float widthFactor;
	private float heightFactor;
	
	private float screenWidth;
	private float screenHeight;
	
	private bool _initialized = false;
	private bool _doCountdown = false;
	private bool _paused = false;
	private bool _gameEnding = false;
	private bool _firstTime = true;

	private GlobalDataModel _globalDataModel;
	private BraveBexFacebookConnector _fbConnector;

	private static XMLNode _placementXml;
	private static List<Item_Placement> _placements;

	/// <summary>
	/// Runs before Start, so the items exist when Start rescales them. The scene name from
	/// HiddenObjectGameLauncher picks both the XML file and the prefab.
	/// </summary>
	private void Awake() {
		if(_globalDataModel == null) {
			_globalDataModel = GameObject.Find("Data Model/GlobalDataModel").GetComponent<GlobalDataModel>();
		}
		if(_globalDataModel == null) {
			Debug.LogError("GlobalDataModel not set and not found.");
		}

		if(_fbConnector == null) {
			_fbConnector = GameObject.Find("Data Model/BraveBexFacebookConnector").GetComponent<BraveBexFacebookConnector>();
		}
		if(_fbConnector == null) {
			Debug.LogError("BraveBexFacebookConnector not found.");
		}
	
		GameObject soundManagerObj = GameObject.Find("SoundFXManager");
		if(soundManagerObj != null) {
			soundManager = soundManagerObj.GetComponent<SoundFXManager>();
		}
		if(soundManager != null) {
			// Launch volumes are kept so that unmuting restores them.
			_musicVolumeAtLaunch = soundManager.GetMusicVolume();
			_fxVolumeAtLaunch = soundManager.fxVolume;
		} else {
			Debug.Log("Could not find soundManager for SettingsPanel.  Gui Components that use it won't work.");
		}
		// Clears ten name slots, so the _names list must hold at least ten entries.
		for(int i=0; i<10; i++) {
			_names[i].Text = string.Empty;
		}

		print("The device resolution is: "+Screen.width+" x "+Screen.height);
		
		_initialized = false;
		_gameEnding = false;
		
		loadPlacements("xml/minigames/"+HiddenObjectGameLauncher.instance.sceneName+"_placement");
		
		makeTheHiddenThings();
	}

	/// <summary>
	/// Coroutine: each yield return 0 waits one frame, so ResetGame and the camera measurements run
	/// on later frames.
	/// </summary>
	IEnumerator Start()
	{
		MuteSound(false);
		_pauseButton.AddInputDelegate( OnPauseButtonPressed );
		_muteOnButton.AddInputDelegate( OnMuteOnButtonPressed );
		_muteOffButton.AddInputDelegate( OnMuteOffButtonPressed );
		_hintButton.AddInputDelegate( OnHintButtonPressed );
		
		_gameEnding = false;
		_paused = true;
		_doCountdown = false;
		
		GameObject cam2obj = GameObject.Find("Camera2");
		if(cam2obj != null) {
			this.cam2 = cam2obj.GetComponent<Camera>();
		}
		yield return 0;
	
		ResetGame();
		yield return 0;
		
		ezcam = GameObject.Find("House GUI/EZGui Camera").GetComponent<Camera>();
		// Orthographic size is half the view height, so a size of 300 gives a height of 600 and,
		// at aspect 1.5, a width of 900.
		this.screenHeight = ezcam.orthographicSize*2;
		this.screenWidth = ezcam.aspect*screenHeight;
		print("The orthographic camera is: "+screenWidth+" x "+screenHeight);

		int i=0;
		// Below 400 units tall, the names shrink to three quarters.
		if(screenHeight < 400) {
			needsLowResHacks = true;
		}
		if(needsLowResHacks)	{
			topBarContents.transform.localScale = new Vector3(1, 1, 1);
			for(i=0; i<10; i++) {
				_names[i].transform.localScale = new Vector3(0.75f, 0.75f, 1);
			}
		}

		// Leaves 80 units for the bars.
		float playAreaHeight = (screenHeight-80);
		
		_gameBackground.SetSize(screenWidth, playAreaHeight);

		// Placements are laid out for 750 by 550, so a 1500-wide view gives widthFactor 2,
		// doubling each x and width.
		widthFactor = screenWidth/750f;
		heightFactor = screenHeight/550f;
		
		print("SCALE FACTORS: "+widthFactor + ", " + heightFactor + ", " + _gameBackground.height);
		
		// Five columns share 85 percent of the width; a 1000-wide view gives 170 each.
		float widthPerName = screenWidth*0.85f/5;
		
		for(i=0; i<10; i++) {
			// Pairs of names share a column, with even indexes at y 30 and odd ones at 5 from the
			// bottom-left corner. For example, i=3 lands in column 1 (sx 175 at width 1000) on the
			// lower row.
			int sx = (i/2)*((int)widthPerName) + 5;
			int sy = (i%2==0) ? 30 : 5;
				
			_names[i].transform.localPosition = new Vector3(screenWidth/-2 + sx, screenHeight/-2 + sy, 0f);

		}
		topBarContents.transform.localPosition = new Vector3(_names[0].transform.localPosition.x, 140f, 5f);

		

		
		// Scales each item's size and position, stores the factors for containsPoint, and sets z
		// to 60 minus the index, matching the stacking from addGraphic.
		for(i=0; i<_hiddenThings.Count; i++) {
			HiddenThing thing = _hiddenThings[i];
			int newWidth = (int)(thing.myWidth*widthFactor);
			int newHeight = (int)(thing.myHeight*heightFactor*0.8545455f);
			thing.tweakDimensions(newWidth, newHeight);
			thing.rememberGlobalScaleFactor(widthFactor, heightFactor);
			
			float newx = (thing.transform.localPosition.x * widthFactor);
			float newy = (thing.transform.localPosition.y * heightFactor * 0.8545455f);
			
			thing.transform.localPosition = new Vector3(newx, newy, 60-i);
		}
	}
	
	/// <summary>
	/// Only drops references; OnDestroy calls it before unhooking the buttons and the finger
	/// listener.
	/// </summary>
	public void Dispose()
	{
		_globalDataModel = null;
		_fbConnector = null;
		
	}
	
	/// <summary>
	/// Unhooks every delegate added in Start and StartGame, and restores the launch volumes in case
	/// the player muted.
	/// </summary>
	void OnDestroy()
	{
		Dispose();
		_pauseButton.RemoveInputDelegate( OnPauseButtonPressed );
		_muteOnButton.RemoveInputDelegate( OnMuteOnButtonPressed );
		_muteOffButton.RemoveInputDelegate( OnMuteOffButtonPressed );
		_hintButton.RemoveInputDelegate( OnHintButtonPressed );
		removeListenersFromThings();
		MuteSound(false);
	}

	
	/// <summary>
	/// On a missing file or a parse failure it logs and returns with _placements left null.
	/// </summary>
	private static void loadPlacements(string url) {
		_placementXml = null;
		_placements = null;
		
		TextAsset xmlFile = Resources.Load(url, typeof(TextAsset)) as TextAsset;
		if(xmlFile != null) {
			XMLReader reader = new XMLReader();
			_placementXml = reader.read(xmlFile.text);
		} else {
			print("Error while loading item placements from xml file: "+url);
			return;
		}
		
		if(_placementXml == null) {
			print("Error while loading hidden object item placements.");
			return;	
		}
		
		XPath xpath = new XPath();
		XMLNodeList list = xpath.parse(_placementXml, "layer");
		int i=0;
		
	    _placements = new List<Item_Placement>();
		string myname;
		foreach(XMLNode n in list) {
			myname = string.Empty;
			int xpos = -1;
			int ypos = -1;
			int layerwidth = 0;
			int layerheight = 0;
			int stack = 0;
			// Attribute order does not matter. Unknown keys are ignored, and missing ones keep the
			// defaults above: position -1, size 0, stack 0.
			foreach(KeyValuePair<string, string> pair in n.attributes) {
				switch(pair.Key) {
				case "xPos":
					// Parsed as a double with the invariant culture so a decimal point reads the
					// same on any locale, then truncated toward zero: 12.7 becomes 12 and -3.5
					// becomes -3.
					xpos = (int)Convert.ToDouble(pair.Value, CultureInfo.InvariantCulture);
					break;
				case "yPos":
					ypos = (int)Convert.ToDouble(pair.Value, CultureInfo.InvariantCulture);
					break;
				case "layerwidth":
					layerwidth = (int)Convert.ToDouble(pair.Value, CultureInfo.InvariantCulture);
					break;
				case "layerheight":
					layerheight = (int)Convert.ToDouble(pair.Value, CultureInfo.InvariantCulture);
					break;
				case "name":
					myname = pair.Value;
					break;
				case "stack":
					stack = (int)Convert.ToDouble(pair.Value, CultureInfo.InvariantCulture);
					break;
				default:
					break;
				}
			}
			Item_Placement placement = new Item_Placement();
			placement.x = xpos;
			placement.y = ypos;
			placement.layerwidth = layerwidth;
			placement.layerheight = layerheight;
			placement.name = myname;
			placement.number = stack;
			_placements.Add(placement);
			i++;
		}
	}
	
	/// <summary>
	/// Spawns one prefab per placement in file order, so item i matches placement i.
	/// </summary>
	public void makeTheHiddenThings() {
		_hiddenThings = new List<HiddenThing>();
		string currentLevel = HiddenObjectGameLauncher.instance.sceneName;
		GameObject prefab = Resources.Load("HiddenObjectGame/HiddenObjectPrefab_" + currentLevel) as GameObject;
		
		for(int i = 0; i < _placements.Count; i++)
		{	
			GameObject hiddenObjectGameObject = Instantiate(prefab) as GameObject;
			HiddenThing thing = hiddenObjectGameObject.GetComponent<HiddenThing>();

			hiddenObjectGameObject.transform.localPosition = new Vector3(_placements[i].x, _placements[i].y, 0);
			hiddenObjectGameObject.name = "item_" + i;	
			hiddenObjectGameObject.transform.parent = hiddenObjectParent;
			thing.itemname = _placements[i].name;
			thing.number = i;
			thing.price = _placements[i].price;
			thing.addGraphic(i, _placements[i].layerwidth, _placements[i].layerheight);
			// Names containing mask_layer_ mark overlay layers that InitializeNewItems never
			// selects.
			thing.isMaskLayer = _placements[i].name.Contains("mask_layer_");
			_hiddenThings.Add(thing);
		}
		
		Material bgMat = (Material)Resources.Load("HiddenObjectGame/" + currentLevel + "_bg_mat");
		_gameBackground.SetMaterial(bgMat);	
	}
	
	/// <summary>
	/// Looks up name, price and stack in _placements for the first ten indexes in _theTenThings, so
	/// InitializeNewItems must have run first.
	/// </summary>
	public static List<Item_Placement> getTenThings() {
		List<Item_Placement> things = new List<Item_Placement>();
		int i=0;
		for(i=0; i<10; i++) {
			Item_Placement placement = new Item_Placement();
			int desiredindex = _theTenThings[i];
			placement.name = _placements[desiredindex].name;
			placement.price = _placements[desiredindex].price;
			placement.number = _placements[desiredindex].number;
			
			things.Add(placement);
		}
		return things;
	}
	
	/// <summary>
	/// Accepts only tap events whose target is an enabled UIButton.
	/// </summary>
	private bool IsValidButtonPress(ref POINTER_INFO ptr) {
		if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
		{
			return false;
		}
		UIButton button = ptr.targetObj as UIButton;
		if (button == null || button.enabled == false)
		{
			return false;
		}
		return true;
	}
	
	private void OnPauseButtonPressed( ref POINTER_INFO ptr )
	{
		print("OnPauseButtonPressed");
		if(IsValidButtonPress(ref ptr))
		{
			UIPanelManager.instance.BringIn("HiddenObjectPausePanel");
			PauseGame();
		}
	}
	
	private void OnHintButtonPressed( ref POINTER_INFO ptr )
	{
		if(IsValidButtonPress(ref ptr))
		{
			// The clock is zero after a reset and until the countdown starts, so a press before
			// then does nothing.
			bool puzzleStarted = _elapsedGameTime > 0;
			if (puzzleStarted)
			{
				giveHint();
			}
		}
	}
	
	/// <summary>
	/// Passing true zeroes music and effects and swaps which of the two mute buttons is visible;
	/// passing false restores the launch volumes.
	/// </summary>
	private void MuteSound(bool mute)
	{
		_mutedSound = mute;
		_muteOffButton.Hide(mute);
		_muteOnButton.Hide(!mute);
		if(soundManager != null) {
			soundManager.SetMusicVolume(mute ? 0 : _musicVolumeAtLaunch);
			soundManager.fxVolume = mute ? 0 : _fxVolumeAtLaunch;
		}
	}
	
	private void OnMuteOnButtonPressed( ref POINTER_INFO ptr )
	{
		if(IsValidButtonPress(ref ptr))
		{
			MuteSound(false);
		}
	}
	
	private void OnMuteOffButtonPressed( ref POINTER_INFO ptr )
	{
		if(IsValidButtonPress(ref ptr))
		{
			MuteSound(true);
		}
	}
	
	private void SetPauseButtonEnabled(bool enabled)
	{
		if(enabled == true)
		{
			_pauseButton.controlIsEnabled = true;
			_pauseButton.SetState((int)UIButton.CONTROL_STATE.NORMAL);
		}
		else
		{
			_pauseButton.controlIsEnabled = false;
			// Disabling also shows the button in its disabled visual state.
			_pauseButton.SetState((int)UIButton.CONTROL_STATE.DISABLED);
		}
	}

	/// <summary>
	/// Unpauses with _doCountdown set, so Update runs only the countdown branch. Every item is
	/// shown again in case a previous round hid it.
	/// </summary>
	protected void StartCountdown()
	{
		_countdownText.Hide(false);
		_countdownText.Text = "3";
		
		_elapsedGameTime = 0;
		
		SetPauseButtonEnabled(false);
		
		_gameEnding = false;
		_doCountdown = true;
		_paused = false;
		
		for (int i=0; i<_hiddenThings.Count; i++) {
			_hiddenThings[i].ShowMe();
		}
	}
	
	/// <summary>
	/// Writes the target names in slot order, so slot i names _desiredThings[i]; onFoundThing
	/// relies on that match to clear the right slot.
	/// </summary>
	public void OnBeginGame()
	{
		InitializeNewItems();
		
		int i=0;
		foreach(int k in _desiredThings) {
			_theTenThings.Add(k);
			_names[i].Text = _hiddenThings[k].itemname;
			i++;
		}
		
		StartCountdown();
	}

	/// <summary>
	/// Collects non-mask item indexes, shuffles them with length*7 random swaps (175 for 25
	/// candidates), then keeps the first ten. At least ten non-mask items are needed, since
	/// RemoveRange throws on a negative count.
	/// </summary>
	protected static void InitializeNewItems()
	{
		int i=0;
		_desiredThings = new List<int>();
		for(i=0; i<_hiddenThings.Count; i++) {
			if(_hiddenThings[i].isMaskLayer) {
				continue;
			} else {
				_desiredThings.Add(i);
			}
		}
		
		int length = _desiredThings.Count;
		for (i=0; i<length*7; i++) {
			// Integer Random.Range excludes the maximum, so both picks are valid indexes. When
			// item equals dest, that swap leaves the list unchanged.
			int item = UnityEngine.Random.Range(0, length);
			int dest = UnityEngine.Random.Range(0, length);
			int tmp = _desiredThings[item];
			_desiredThings[item] = _desiredThings[dest];
			_desiredThings[dest] = tmp;
		}
		_desiredThings.RemoveRange(10, length-10);
		if(_desiredThings.Count != 10) {
			print("TODO: remove this check from _desiredThings");
		}

		// Keeps a copy of the ten picks, because the _desiredThings slots are overwritten with -1
		// as items are found.
		_theTenThings = new List<int>();
		i=0;
		foreach(int k in _desiredThings) {
			_theTenThings.Add(k);
			i++;
		}
	}

	/// <summary>
	/// Finger taps are hooked up only here, so taps during the instructions or the countdown are
	/// not heard.
	/// </summary>
	protected void StartGame()
	{
		SetPauseButtonEnabled(true);
		_gameEnding = false;
		_paused = false;
		_doCountdown = false;
		_elapsedGameTime = 0;
		_timeOfLastFind = 0;
		addListenersToThings();
	}
	
	public void ResumeGame()
	{
		_paused = false;
	}

	protected void PauseGame()
	{
		_paused = true;
	}
	
	protected void EndGame()
	{
		_paused = true;
		_gameEnding = true;
		SetPauseButtonEnabled(false);
		QuestManager.instance.HandleQuestRelatedAction(QuestEventNames.OnDQHiddenPlayed);
	}
	
	/// <summary>
	/// ResetGame brings the instructions panel back. The listener is removed so that the next
	/// StartGame does not add it a second time.
	/// </summary>
	public void RestartGame()
	{
		ResetGame();
		removeListenersFromThings();
		_elapsedGameTime = 0;
		_currentScore = 0;
		_timeText.Text = GetTimeString(TIME_BONUS_LENGTH);
		_scoreText.Text = "0";
		SetPauseButtonEnabled(false);
		_speedBar.Value = 0;
		_elapsedGameTime = 0;
		_gameEnding = false;
	}
	
	private void CountdownComplete()
	{
		_countdownText.Hide(true);
		_elapsedGameTime = 0;
		_doCountdown = false;
		StartGame();
	}
	
	protected void ResetGame()
	{
		_timeText.Text = GetTimeString(TIME_BONUS_LENGTH);
		
		_speedBar.Value = 0;
		SetPauseButtonEnabled(false);
		_elapsedGameTime = 0;
		_currentScore = 0;
		_timeText.Text = string.Empty;
		_scoreText.Text = (string.Empty + _currentScore);
		_paused = true;
		_gameEnding = false;
		
		UIPanelManager.instance.BringIn("HiddenObjectInstructionsPanel");
	}
	
	/// <summary>
	/// 90000 ms is 90 s, which is 1 minute and 30 seconds, giving "1:30".
	/// </summary>
	public string GetTimeString(int milliseconds)
	{
		float seconds = milliseconds/1000f;
		if(seconds <= 0)
		{
			return "0:00";
		}
		float remainingSeconds = seconds;
		int minutes = Mathf.FloorToInt(remainingSeconds/60);
		remainingSeconds -= minutes*60;
		// Seconds are floored, so 65500 ms shows as 1:05 and 999 ms shows as 0:00.
		int roundedSeconds = Mathf.FloorToInt(remainingSeconds);
		return "" + minutes + ":" + ((roundedSeconds<10) ? "0" : "") + roundedSeconds;
	}
	
	void Update()
	{
		if(_paused)
		{
			return;
		}
		// Milliseconds are floored each frame, so a 16.7 ms frame adds 16.
		_elapsedGameTime = _elapsedGameTime + Mathf.FloorToInt(Time.deltaTime*1000);
				
		if(_doCountdown)
		{
			if(_elapsedGameTime >= COUNTDOWN_LENGTH)
			{
				CountdownComplete();
			}
			else
			{
				// Seconds left, floored: at 1200 ms elapsed, 2800 ms remain and the text reads 2;
				// the last second reads GO!.
				int sec = Mathf.FloorToInt((COUNTDOWN_LENGTH-_elapsedGameTime)/1000f);
				if(sec == 0)
				{
					_countdownText.Text = "GO!";
				}
				else
				{
					_countdownText.Text = "" + sec;
				}
			}
			//show partial speed bar
			if(_elapsedGameTime != 0)
			{
				// The bar fills over the first 3000 ms and stays full for the last second.
				float mypercentcomplete = (float)_elapsedGameTime/3000;
				mypercentcomplete = mypercentcomplete > 1.0f ? 1.0f : mypercentcomplete;
				_speedBar.Value = mypercentcomplete;
			}
			return;
		}
		
		int remainingTime = (TIME_BONUS_LENGTH-_elapsedGameTime);
		// Clamped so the timer and bar stop at 0:00 and the bonus below cannot go negative.
		if(remainingTime < 0)
		{
			remainingTime = 0;
		}
		
		if(!_gameEnding)
		{
			_timeText.Text = GetTimeString(remainingTime);
			_scoreText.Text = (string.Empty + _currentScore);
			_speedBar.Value = (float)remainingTime/TIME_BONUS_LENGTH;
		}
		
		// On the first frame with all ten found, the bonus is added once and _gameEnding is set;
		// later frames only wait for the panel time.
		if(_gameEnding || isGameComplete())
		{									
			//add time bonus
			if(!_gameEnding)
			{
				if(remainingTime > 0)
				{
					// Counts whole seconds only: 42750 ms left gives 42 times
					// SCORE_PER_REMAINING_SECOND.
					int bonus = HiddenObjectSuccessPanel.SCORE_PER_REMAINING_SECOND*(remainingTime/1000);
					_currentScore += bonus;
					_scoreText.Text = (string.Empty + _currentScore);
				}
				_gameEnding = true;
				_paused = false;
				_showSuccessPanelTime = _elapsedGameTime+TIME_TO_WAIT_AT_END;
			}
			if(_elapsedGameTime >= _showSuccessPanelTime)
			{
				// Subtracting the wait recovers the time left at completion: finishing at 50000 ms
				// shows the panel at 52100 and reports 40000.
				int timeLeft = (TIME_BONUS_LENGTH-(_elapsedGameTime-TIME_TO_WAIT_AT_END));
				_paused = true;
				EndGame();
				HiddenObjectSuccessPanel.SetStats(_currentScore, timeLeft);
				UIPanelManager.instance.BringIn("HiddenObjectSuccessPanel");
			}
		}
	}

	protected void addListenersToThings() {
		print("Adding listeners to things...");
		FingerGestures.OnFingerDown += FingerGestures_OnFingerDown;
	}
	protected void removeListenersFromThings() {
		print("Removing listeners from things...");
		FingerGestures.OnFingerDown -= FingerGestures_OnFingerDown;		
	}
	
	/// <summary>
	/// Only the first finger counts, and taps are ignored while paused. RaycastAll returns hits in
	/// no set order; the loop stops at the first still-wanted item, so an unwanted or mask item in
	/// front does not block one behind it.
	/// </summary>
	public void FingerGestures_OnFingerDown(int fingerIndex, Vector2 fingerPos)
	{
		print("ON FINGER DOWN");

		if(fingerIndex != 0 || _paused) {
			return;
		}
		
		RaycastHit[] hits = Physics.RaycastAll(ezcam.ScreenPointToRay(new Vector3(fingerPos.x, fingerPos.y, 0)), Mathf.Infinity, ezcam.cullingMask);
		foreach(RaycastHit hit in hits) {
			HiddenThing thing = hit.collider.gameObject.GetComponent<HiddenThing>();
			if(thing) {
				print ("Hit on "+thing.itemname);
				// Found items are -1 in the list, so tapping one again does nothing.
				if(_desiredThings.Contains(thing.number)) {
					onFoundThing(thing, thing.number);
					break;
				}
			} else {
				print ("Hit on "+hit.collider.gameObject.name+" but it isn't a hidden object.");
			}
		}
}

	protected void onFoundThing(HiddenThing t, int itemIndex)
	{
		print("You wanted this " + t.itemname + "! Good job!");
		
		int foundposition = -1;
		// Scans all ten slots for the item's index to learn which name slot to clear.
		for(int i=0; i<10; i++) {
			if(_desiredThings[i] == t.number) {
				foundposition = i;
			}
		}
		
		if(foundposition == -1) {
			print("This is impossible? I thought we wanted this item?");
			return;
		}
		
		t.HideMe();
		_names[foundposition].Text = string.Empty;
		_desiredThings[foundposition] = -1;
		
		// The first find is measured from the start of the round, since _timeOfLastFind starts at
		// 0. A 1500 ms gap scores 1000, 2500 ms scores 750, and 3000 ms or more scores 500.
		int timeSinceLastFind = _elapsedGameTime-_timeOfLastFind;
		int scoreAdded = 500;
		string comment = "very fast";
		if(timeSinceLastFind < 1000) {
			scoreAdded = 1250;
			comment = "astounding!!";
		} else if(timeSinceLastFind < 2000) {
			scoreAdded = 1000;
			comment = "very fast!";
		} else if(timeSinceLastFind < 3000) {
			scoreAdded = 750;
			comment = "fast";
		} else {
			scoreAdded = 500;
			comment = string.Empty;
		}

		_floatingTextGreen.transform.localPosition = new Vector3(t.transform.localPosition.x, t.transform.localPosition.y, 1f);
		_floatingTextGreen.displayFloatingText(string.Empty + scoreAdded + " " + comment);
		
		_currentScore += scoreAdded;
		_timeOfLastFind = _elapsedGameTime;
	}
	
	/// <summary>
	/// Blinks the first unfound target in slot order, so repeated hints point at the same item
	/// until it is found.
	/// </summary>
	protected void giveHint() {
		if(isGameComplete()) {
			return;
		}
		for(int i=0; i<10; i++) {
			if(_desiredThings[i] != -1) {
				_hiddenThings[_desiredThings[i]].doHintAnimation();
				break;
			}
		}
	}
	
	/// <summary>
	/// True once every slot holds -1.
	/// </summary>
	protected bool isGameComplete() {
		for(int i=0; i<10; i++) {
			if(_desiredThings[i] != -1) {
				return false;
			}
		}
		return true;
	}
}
