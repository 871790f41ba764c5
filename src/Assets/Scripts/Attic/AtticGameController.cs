/*
 * Runs a timed hidden-object round in which ten of fifty scene items are picked at random and the
 * player taps them to score. Placement data is parsed once from an embedded XML string into a
 * static list, from which fifty prefab instances are built in Awake and rescaled to the camera in
 * Start. OnBeginGame picks the targets and starts a countdown. Update then advances a millisecond
 * clock that drives the countdown, the round timer, the speed bar and the end-of-round bonus. The
 * tap listener is attached only when the countdown completes. A tap that raycasts onto a wanted
 * item sets that item's slot in _desiredThings to -1, and the round ends once all ten slots are
 * -1.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Globalization;
using System.Collections.Generic;

public class AtticGameController : MonoBehaviour, IDisposable {

	/// <summary>
	/// One parsed layer: its position and size in the 750x550 layout space, the price and name
	/// split out of the layer name, and the layer's stack value in number.
	/// </summary>
	public struct Item_Placement {
		public int x;
		public int y;
		public string name;
		public int price;
		public int layerwidth;
		public int layerheight;
		public int number;
	}

	/// <summary>
	/// Round length in milliseconds. The time left when all ten items are found earns the bonus,
	/// and the speed bar drains from 1 to 0 over this span.
	/// </summary>
	private const int TIME_BONUS_LENGTH = 90000; 	// 1:30
	private const int SPEED_BAR_WIDTH = 128;
	/// <summary>
	/// Milliseconds between completing the round and showing the success panel, measured on the
	/// same elapsed clock.
	/// </summary>
	private const int TIME_TO_WAIT_AT_END = 2100;
	private const int BONUS_COLOR = 0x33FF33;
	
	/// <summary>
	/// Countdown length in milliseconds. Flooring the seconds remaining makes the text read 3, 2,
	/// 1, then "GO!" during the final second.
	/// </summary>
	private const int COUNTDOWN_LENGTH = 4000;
	
	[SerializeField]
	private FloatingTextController _floatingTextRed;
	[SerializeField]
	private FloatingTextController _floatingTextGreen;
	
	/// <summary>
	/// All fifty items in placement order, so index i here matches placement i and
	/// HiddenThing.number.
	/// </summary>
	private static List<HiddenThing> _hiddenThings;
	/// <summary>
	/// Shuffled target indices. A slot is set to -1 once its item is found, and only the first ten
	/// slots are read by scoring, hints and the completion check.
	/// </summary>
	private static List<int> _desiredThings;
	/// <summary>
	/// Target indices kept in a static field so getTenThings can read them without an instance.
	/// </summary>
	private static List<int> _theTenThings;
	
	[SerializeField]
	private PackedSprite _gameBackground;

	[SerializeField]
	private PackedSprite _topBar;
	[SerializeField]
	private PackedSprite _lowerBar;
	[SerializeField]
	private UISlider _speedBar;
	
	[SerializeField]
	private UIButton _pauseButton;
	
	[SerializeField]
	private UIButton _muteOnButton;
	[SerializeField]
	private UIButton _muteOffButton;
	
	[SerializeField]
	private UIButton _hintButton;
	
	[SerializeField]
	private SpriteText _countdownText;
	
	[SerializeField]
	private SpriteText _scoreText;
	[SerializeField]
	private SpriteText _timeText;
	
	[SerializeField]
	private List<SpriteText> _names = new List<SpriteText>();
	
	[SerializeField]
	private Transform hiddenObjectParent;
	
	[SerializeField]
	private Transform topBarContents;
	
	/// <summary>
	/// Static so the score can be read without an instance. ResetGame and RestartGame set it back
	/// to zero.
	/// </summary>
	public static int _currentScore = 0;
	/// <summary>
	/// Elapsed milliseconds at the previous find, or at round start, used to grade how quickly the
	/// next item is found.
	/// </summary>
	private int _timeOfLastFind = 0;
	
	private SoundFXManager soundManager;
	private float _musicVolumeAtLaunch;
	private float _fxVolumeAtLaunch;
	private bool _mutedSound;
	
	/// <summary>
	/// Milliseconds counted by Update while unpaused. It times the countdown first, then is reset
	/// to zero to time the round.
	/// </summary>
	private int _elapsedGameTime = 0;
	/// <summary>
	/// Elapsed time at which the success panel appears. It is set once, when the round completes.
	/// </summary>
	private int _showSuccessPanelTime = 0;

	private int _gameTimeAtLastUpdate;
	
	private Camera ezcam;
	private GameObject cam2obj;
	private Camera cam2;
	
	/// <summary>
	/// Ratios of the camera view to the 750x550 layout space, applied to every item's size and
	/// position in Start.
	/// </summary>
	private float widthFactor;
	private float heightFactor;
	
	private bool _initialized = false;
	private bool _doCountdown = false;
	private bool _paused = false;
	private bool _gameEnding = false;
	private bool _firstTime = false;
	
	private GlobalDataModel _globalDataModel;
	private BraveBexFacebookConnector _fbConnector;
	
	#region Unity lifecycle
	/// <summary>
	/// Looks up scene services, blanks the target labels and builds the fifty items. Placements
	/// must be loaded before makeTheFiftyThings indexes into them.
	/// </summary>
	private void Awake(){
		
		if (_globalDataModel == null) {
			_globalDataModel = GameObject.Find("Data Model/GlobalDataModel").GetComponent<GlobalDataModel>();
		}
		if (_globalDataModel == null) {
			UnityEngine.Debug.LogError("GlobalDataModel not set and not found.");
		}
		if (_fbConnector == null) {
			_fbConnector = GameObject.Find("Data Model/BraveBexFacebookConnector").GetComponent<BraveBexFacebookConnector>();
		}
		if (_fbConnector == null) {
			UnityEngine.Debug.LogError("BraveBexFacebookConnector not found.");
		}		
		GameObject soundObj = GameObject.Find("SoundFXManager");
		if (soundObj != null) {
			soundManager = soundObj.GetComponent<SoundFXManager>();
		}
		if (soundManager != null) {
			// Launch volumes are stored so that unmuting restores them rather than a fixed level.
			_musicVolumeAtLaunch = soundManager.GetMusicVolume();
			_fxVolumeAtLaunch = soundManager.fxVolume;
		} else {
			UnityEngine.Debug.Log("Could not find soundManager for SettingsPanel.  Gui Components that use it won't work.");
		}
		
		// _names must hold at least ten labels: two rows across five columns.
		for (int i=0;i<10;i++){
			_names[i].Text = string.Empty;
		}
		
		print("The device resolution is: " + Screen.width + " x " + Screen.height);
		
		_initialized = false;
		_gameEnding = false;
		
		loadPlacements("xml/minigames/attic_placement");
		makeTheFiftyThings();
	}
	
	/// <summary>
	/// Coroutine that yields one frame before ResetGame and another before looking up the GUI
	/// camera. It then sizes the background, lays out the labels and rescales every item to the
	/// view.
	/// </summary>
	private IEnumerator Start(){
		
		MuteSound(false);
		
		_pauseButton.AddInputDelegate(OnPauseButtonPressed);
		_muteOnButton.AddInputDelegate(OnMuteOnButtonPressed);
		_muteOffButton.AddInputDelegate(OnMuteOffButtonPressed);
		_hintButton.AddInputDelegate(OnHintButtonPressed);
		
		_gameEnding = false;
		// Stays paused until OnBeginGame starts the countdown, so Update does nothing until then.
		_paused = true;
		_doCountdown = false;
		
		GameObject cam2obj = GameObject.Find("Camera2");
		if (cam2obj != null) {
			cam2 = cam2obj.GetComponent<Camera>();
		}
		
		yield return 0;
		ResetGame();
		yield return 0;
		ezcam = GameObject.Find("House GUI/EZGui Camera").GetComponent<Camera>();
		
		
		// Orthographic size is half the view height, so height = 2 * size and width = aspect *
		// height. For example, size 300 at aspect 1.5 gives a 900 x 600 view.
		float screenHeight = ezcam.orthographicSize * 2;
		float screenWidth = ezcam.aspect * screenHeight;
		print("The orthographic camera is: " + screenWidth + " x " + screenHeight);
		
		// Takes 80 units off the view height for the background, so the background is that much
		// shorter than the view.
		float playAreaHeight = screenHeight - 80;
		
		_gameBackground.SetSize(screenWidth,playAreaHeight);
		widthFactor = screenWidth/750f;
		heightFactor = screenHeight/550f;
		print("SCALE FACTORS: " + widthFactor + ", " + heightFactor + ", " + _gameBackground.height);
		
		// Labels share 85% of the width in five columns.
		float widthPerName = (screenWidth * 0.85f)/5;
		for (int i = 0;i<10;i++) {
			// With widthPerName 150, labels 0 and 1 sit at x 5 and labels 2 and 3 at x 155. Even
			// labels sit at y 30 and odd labels at y 5, measured from the bottom-left corner.
			int sx = i/2 * (int)widthPerName + 5;
			int sy = (i % 2 == 0) ? 30 : 5;
			_names[i].transform.localPosition = new Vector3(screenWidth/-2 + sx, screenHeight/-2 + sy, 0);
		}
				
		topBarContents.transform.localPosition = new Vector3(_names[0].transform.localPosition.x,140,5);
			
			
		for(int i=0;i<50;i++) {
			HiddenThing thing = _hiddenThings[i];
			int newWidth = (int)(thing.myWidth * widthFactor);
			// Height and y get an extra fixed factor on top of heightFactor, but width and x do
			// not. For example, with heightFactor 1.2, a height of 100 becomes 100 * 1.2 *
			// 0.8545455 = 102.5, stored as 102.
			int newHeight = (int)((thing.myHeight * heightFactor) * 0.8545455f);			
			
			thing.tweakDimensions(newWidth,newHeight);
			thing.rememberGlobalScaleFactor(widthFactor,heightFactor);
			float newx = thing.transform.localPosition.x * widthFactor;
			float newy = (thing.transform.localPosition.y * heightFactor) * 0.8545455f;
			// Each item gets a distinct z that decreases with its index.
			thing.transform.localPosition = new Vector3(newx,newy,60-i);
			
		}
	}

	/// <summary>
	/// Only drops the service references. OnDestroy calls it before detaching the delegates.
	/// </summary>
	public void Dispose() {
		_globalDataModel = null;
		_fbConnector = null;
	}
	
	/// <summary>
	/// Detaches the button delegates and the static finger-down handler so that input no longer
	/// reaches the destroyed controller, then restores sound.
	/// </summary>
	private void OnDestroy(){
		Dispose();
		
		_pauseButton.RemoveInputDelegate(OnPauseButtonPressed);
		_muteOnButton.RemoveInputDelegate(OnMuteOnButtonPressed);
		_muteOffButton.RemoveInputDelegate(OnMuteOffButtonPressed);
		_hintButton.RemoveInputDelegate(OnHintButtonPressed);
		
		removeListenersFromThings();
		MuteSound(false);
	}
	#endregion
	
	/// <summary>
	/// Layout in 750x550 space. Each layer name starts with a price, then a space, then the item
	/// name; stack gives the layer order.
	/// </summary>
	private static string HARDCODED_ATTIC_PLACEMENT_XML = 
@"<psd filename=""bravebex_attic_hog_for scripting.psd"" path=""~/Desktop/svn/bravebex/MediaOriginals/minigame_pngs/HOG_game/psd/"" width=""750"" height=""550""><layer name=""17 Compass"" stack=""0"" xPos=""-27""  yPos=""-113""  layerwidth=""34"" layerheight=""32"" fileName=""item_0.png""/><layer name=""35 Hockey Stick"" stack=""1"" xPos=""-312""  yPos=""-64""  layerwidth=""140"" layerheight=""244"" fileName=""item_1.png""/><layer name=""100 Turntable"" stack=""2"" xPos=""-228""  yPos=""-136""  layerwidth=""98"" layerheight=""92"" fileName=""item_2.png""/><layer name=""212 Banjo"" stack=""3"" xPos=""-270""  yPos=""-113""  layerwidth=""76"" layerheight=""150"" fileName=""item_3.png""/><layer name=""55 Antique Stool"" stack=""4"" xPos=""-57.5""  yPos=""-157""  layerwidth=""93"" layerheight=""84"" fileName=""item_4.png""/><layer name=""75 Bowling Ball"" stack=""5"" xPos=""16""  yPos=""-106.5""  layerwidth=""54"" layerheight=""55"" fileName=""item_5.png""/><layer name=""95 Mounted Fish"" stack=""6"" xPos=""-23.5""  yPos=""221""  layerwidth=""89"" layerheight=""54"" fileName=""item_6.png""/><layer name=""435 Lute"" stack=""7"" xPos=""-21""  yPos=""183""  layerwidth=""124"" layerheight=""58"" fileName=""item_7.png""/><layer name=""48 Copper Teapot"" stack=""8"" xPos=""-84""  yPos=""186.5""  layerwidth=""70"" layerheight=""59"" fileName=""item_8.png""/><layer name=""85 Deer Antlers"" stack=""9"" xPos=""296""  yPos=""122.5""  layerwidth=""80"" layerheight=""93"" fileName=""item_9.png""/><layer name=""60 Jewelry Box"" stack=""10"" xPos=""85.5""  yPos=""174.5""  layerwidth=""47"" layerheight=""33"" fileName=""item_10.png""/><layer name=""73 Antique Phone"" stack=""11"" xPos=""54""  yPos=""190.5""  layerwidth=""46"" layerheight=""67"" fileName=""item_11.png""/><layer name=""214 Clock"" stack=""12"" xPos=""-355""  yPos=""157""  layerwidth=""72"" layerheight=""130"" fileName=""item_12.png""/><layer name=""23 Boomerang"" stack=""13"" xPos=""126.5""  yPos=""221""  layerwidth=""77"" layerheight=""56"" fileName=""item_13.png""/><layer name=""30 Red Wine"" stack=""14"" xPos=""-32.5""  yPos=""-2""  layerwidth=""85"" layerheight=""26"" fileName=""item_14.png""/><layer name=""90 Walkie Talkie"" stack=""15"" xPos=""-31""  yPos=""170""  layerwidth=""58"" layerheight=""26"" fileName=""item_15.png""/><layer name=""2521 Pearl Necklace"" stack=""16"" xPos=""38""  yPos=""78.5""  layerwidth=""56"" layerheight=""79"" fileName=""item_16.png""/><layer name=""725 Laptop"" stack=""17"" xPos=""283.5""  yPos=""-72.5""  layerwidth=""131"" layerheight=""99"" fileName=""item_17.png""/><layer name=""15 Abacus"" stack=""18"" xPos=""203.5""  yPos=""-213.5""  layerwidth=""87"" layerheight=""49"" fileName=""item_18.png""/><layer name=""290 Golf Clubs"" stack=""19"" xPos=""309.5""  yPos=""25""  layerwidth=""127"" layerheight=""123"" fileName=""item_19.png""/><layer name=""80 Vintage TV"" stack=""20"" xPos=""-46.5""  yPos=""80""  layerwidth=""105"" layerheight=""78"" fileName=""item_20.png""/><layer name=""234 Food Processor"" stack=""21"" xPos=""-107""  yPos=""29""  layerwidth=""86"" layerheight=""114"" fileName=""item_21.png""/><layer name=""20 Ballet Slippers"" stack=""22"" xPos=""87.5""  yPos=""0""  layerwidth=""69"" layerheight=""38"" fileName=""item_22.png""/><layer name=""58 Candleabra"" stack=""23"" xPos=""-206""  yPos=""24""  layerwidth=""116"" layerheight=""86"" fileName=""item_23.png""/><layer name=""103 Antique Radio"" stack=""24"" xPos=""-306""  yPos=""74""  layerwidth=""84"" layerheight=""78"" fileName=""item_24.png""/><layer name=""965 Gold Watch"" stack=""25"" xPos=""-231.5""  yPos=""-10.5""  layerwidth=""53"" layerheight=""25"" fileName=""item_25.png""/><layer name=""50 Camera"" stack=""26"" xPos=""-62""  yPos=""-106.5""  layerwidth=""56"" layerheight=""63"" fileName=""item_26.png""/><layer name=""450 Skis"" stack=""27"" xPos=""-149""  yPos=""122""  layerwidth=""67"" layerheight=""183"" fileName=""item_27.png""/><layer name=""52 Vase"" stack=""28"" xPos=""-8""  yPos=""-47.5""  layerwidth=""54"" layerheight=""57"" fileName=""item_28.png""/><layer name=""10 Mirror"" stack=""29"" xPos=""-179""  yPos=""-77""  layerwidth=""112"" layerheight=""46"" fileName=""item_29.png""/><layer name=""65 Perfume Bottle"" stack=""30"" xPos=""-324""  yPos=""-89.5""  layerwidth=""46"" layerheight=""53"" fileName=""item_30.png""/><layer name=""40 Backpack"" stack=""31"" xPos=""-341.5""  yPos=""-174.5""  layerwidth=""89"" layerheight=""203"" fileName=""item_31.png""/><layer name=""654 Gold Necklaces"" stack=""32"" xPos=""-2""  yPos=""-192.5""  layerwidth=""56"" layerheight=""41"" fileName=""item_32.png""/><layer name=""230 Fountain Pen"" stack=""33"" xPos=""-342.5""  yPos=""-18""  layerwidth=""67"" layerheight=""24"" fileName=""item_33.png""/><layer name=""110 Horn"" stack=""34"" xPos=""-279""  yPos=""167.5""  layerwidth=""104"" layerheight=""47"" fileName=""item_34.png""/><layer name=""8221 Tuba"" stack=""35"" xPos=""199.5""  yPos=""-31.5""  layerwidth=""189"" layerheight=""219"" fileName=""item_35.png""/><layer name=""125 Snowshoe"" stack=""36"" xPos=""193.5""  yPos=""-120.5""  layerwidth=""67"" layerheight=""119"" fileName=""item_36.png""/><layer name=""239 Smart Phone"" stack=""37"" xPos=""-22.5""  yPos=""-217""  layerwidth=""57"" layerheight=""36"" fileName=""item_37.png""/><layer name=""365 Statue"" stack=""38"" xPos=""91""  yPos=""91.5""  layerwidth=""64"" layerheight=""107"" fileName=""item_38.png""/><layer name=""200 Binoculars"" stack=""39"" xPos=""281.5""  yPos=""-116""  layerwidth=""85"" layerheight=""54"" fileName=""item_39.png""/><layer name=""70 Rocking Horse"" stack=""40"" xPos=""-142""  yPos=""-172.5""  layerwidth=""168"" layerheight=""217"" fileName=""item_40.png""/><layer name=""78 Hockey Helmet"" stack=""41"" xPos=""-67""  yPos=""-210""  layerwidth=""80"" layerheight=""96"" fileName=""item_41.png""/><layer name=""120 Violin"" stack=""42"" xPos=""103""  yPos=""-241.5""  layerwidth=""158"" layerheight=""101"" fileName=""item_42.png""/><layer name=""52 Boombox"" stack=""43"" xPos=""66""  yPos=""-52""  layerwidth=""104"" layerheight=""56"" fileName=""item_43.png""/><layer name=""220 Guitar"" stack=""44"" xPos=""58.5""  yPos=""-108""  layerwidth=""140"" layerheight=""209"" fileName=""item_44.png""/><layer name=""215 Camcorder"" stack=""45"" xPos=""-44""  yPos=""-61""  layerwidth=""66"" layerheight=""38"" fileName=""item_45.png""/><layer name=""210 Bike"" stack=""46"" xPos=""-233""  yPos=""175.5""  layerwidth=""150"" layerheight=""179"" fileName=""item_46.png""/><layer name=""150 Snowboard"" stack=""47"" xPos=""344""  yPos=""-166.5""  layerwidth=""76"" layerheight=""257"" fileName=""item_47.png""/><layer name=""264 Ski Goggles"" stack=""48"" xPos=""17""  yPos=""2""  layerwidth=""56"" layerheight=""36"" fileName=""item_48.png""/><layer name=""190 RC Airplane"" stack=""49"" xPos=""254""  yPos=""175.5""  layerwidth=""235"" layerheight=""133"" fileName=""item_49.png""/></psd>";
	
	private static XMLNode _placementXml;
	private static List<Item_Placement> _placements;
	
	/// <summary>
	/// Parses the embedded XML into _placements and returns early once the list exists, so parsing
	/// happens only once per run. The url argument appears only in an error message.
	/// </summary>
	private static void loadPlacements(string url) {
		
		_placementXml = null;
		
		if (_placements != null) {
			return;
		}
		
		string xmlString = AtticGameController.HARDCODED_ATTIC_PLACEMENT_XML;
		if (xmlString != null) {
			XMLReader reader = new XMLReader();
			_placementXml = reader.read(xmlString);
		} else {
			print("Error while loading item placements from xml file: " + url);
			return;
		}
		
		if (_placementXml == null) {
			print("Error while loading hidden object item placements.");
			return;
		}
		
		XPath path = new XPath();
		XMLNodeList nodes = path.parse(_placementXml,"layer");
		
		int i = 0;
		
		_placements = new List<Item_Placement>();
		
		foreach(XMLNode node in nodes) {
			
			string name = string.Empty;
			int x = -1;
			int y = -1;
			int w = 0;
			int h = 0;
			int zindex = 0;
			
			foreach(KeyValuePair<string,string> kvp in node.attributes) {
				switch(kvp.Key) {
					case "xPos":
						// Values may carry .5 fractions. They are parsed as doubles with the
						// invariant culture, then truncated toward zero, so "-57.5" becomes -57.
						x = (int)Convert.ToDouble(kvp.Value, CultureInfo.InvariantCulture);
						break;
					case "yPos":
						y = (int)Convert.ToDouble(kvp.Value, CultureInfo.InvariantCulture);
						break;
					case "layerwidth":
						w = (int)Convert.ToDouble(kvp.Value, CultureInfo.InvariantCulture);
						break;
					case "layerheight":
						h = (int)Convert.ToDouble(kvp.Value, CultureInfo.InvariantCulture);
						break;
					case "name":
						name = kvp.Value;
						break;
					case "stack":
						zindex = (int)Convert.ToDouble(kvp.Value, CultureInfo.InvariantCulture);
						break;
				}
			}
			
			Item_Placement p = new Item_Placement();
				p.x = x;
				p.y = y;
				p.layerwidth = w;
				p.layerheight = h;
				
				// "55 Antique Stool" yields price 55 and name "Antique Stool". A name with no
				// space makes IndexOf return -1, and Substring then throws.
				p.price = Convert.ToInt32(name.Substring(0,name.IndexOf(" ")));
				p.name = name.Substring(name.IndexOf(" ") + 1);
				p.number = zindex;
				
				_placements.Add(p);
				
			i++;
		}
	}
	
	/// <summary>
	/// Instantiates one prefab per placement and copies in its name, price and graphic. It needs at
	/// least fifty entries in _placements.
	/// </summary>
	public void makeTheFiftyThings(){
		
		_hiddenThings = new List<HiddenThing>();
		
		GameObject prefab = Resources.Load("HiddenObjectPrefab") as GameObject;
		
		for (int i = 0; i < 50; i++) {
			
			GameObject go = Instantiate(prefab) as GameObject;			
			HiddenThing t = go.GetComponent<HiddenThing>();
			// Set while the object has no parent, so the layout coordinates become world
			// coordinates. Assigning the parent afterwards keeps that world position.
			go.transform.localPosition = new Vector3(_placements[i].x,_placements[i].y,0);
			go.name = "item_" + i;
			go.transform.parent = hiddenObjectParent;
			
			print("TEMP: " + i + " = " + _placements[i].name);
			
			t.itemname = _placements[i].name;
			// number equals the list index, which is the value held in _desiredThings and used to
			// index _hiddenThings.
			t.number = i;
			t.price = _placements[i].price;
			t.addGraphic(i,_placements[i].layerwidth,_placements[i].layerheight);
						
			_hiddenThings.Add(t);
		}
	}
	
	/// <summary>
	/// Returns the name, price and stack value of the first ten stored targets; x, y and sizes stay
	/// zero. If no targets were chosen, it loads placements and picks targets itself.
	/// </summary>
	public static List<Item_Placement> getTenThings() {
		
		List<Item_Placement> things = new List<Item_Placement>();
		
		if (_placements == null) {
			loadPlacements("xml/minigames/attic_placement");

		}

		// With fewer than ten stored targets, a fresh random set is drawn here.
		if (_theTenThings == null || _theTenThings.Count < 10) {
			print("Debugging the Appraisal Mode without any pre-chosen items! Making some on the spot.");
			InitializeNewItems();
		}

		for (int i=0;i<10;i++)	{
			Item_Placement ip = new Item_Placement();
			int number = _theTenThings[i];
			ip.name = _placements[number].name;
			ip.price = _placements[number].price;
			ip.number = _placements[number].number;
			
			things.Add(ip);
		}
		
		return things;
	}
	
	
	
	/// <summary>
	/// Only a tap on an enabled UIButton counts; other pointer events sent to the delegates are
	/// ignored.
	/// </summary>
	private bool IsValidButtonPress(ref POINTER_INFO ptr){
		if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP) {
			return false;
		}
		
		UIButton button = ptr.targetObj as UIButton;
		
		if (button == null || !button.enabled ) {
			return false;
		}
		
		return true;
	}
	
	private void OnPauseButtonPressed(ref POINTER_INFO ptr){
		if (IsValidButtonPress(ref ptr)){
			UIPanelManager.instance.BringIn("PauseAtticPanel");
			PauseGame();
		}
	}
	
	private void OnHintButtonPressed(ref POINTER_INFO ptr){
		if (IsValidButtonPress(ref ptr)) {
			// A hint is refused until the clock has advanced past the value of zero set by the
			// last reset.
			if (_elapsedGameTime <= 0) {
				return;
			}			
			giveHint();
		}
	}
	
	/// <summary>
	/// When muted, the off button is hidden and the on button is shown, and the reverse when
	/// unmuted. Muting sets both volumes to zero; unmuting restores the launch volumes.
	/// </summary>
	private void MuteSound(bool mute) {
		_mutedSound = mute;
		_muteOffButton.Hide(mute);
		_muteOnButton.Hide(!mute);
		if (soundManager != null) {
			soundManager.SetMusicVolume(mute ? 0 : _musicVolumeAtLaunch);
			soundManager.fxVolume = mute ? 0 : _fxVolumeAtLaunch;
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
	/// Sets the visual state along with the enabled flag so the button looks the way it behaves.
	/// </summary>
	private void SetPauseButtonEnabled(bool enabled)
	{
		if (enabled) {
			_pauseButton.controlIsEnabled = true;
			_pauseButton.SetState((int)UIButton.CONTROL_STATE.NORMAL);
		} else {
        	_pauseButton.controlIsEnabled = false;
			_pauseButton.SetState((int)UIButton.CONTROL_STATE.DISABLED);
		}
	}
	
	/// <summary>
	/// Resets the clock so the countdown is measured from zero, disables pause while the countdown
	/// runs, and shows all fifty items.
	/// </summary>
	protected void StartCountdown(){
		_countdownText.Hide(false);
		_countdownText.Text = "3";
		_elapsedGameTime = 0;
		SetPauseButtonEnabled(false);
		
		_gameEnding = false;
		_doCountdown = true;
		_paused = false;

		for (int i = 0; i < 50; i++) {
			_hiddenThings[i].ShowMe();
		}
	}

	/// <summary>
	/// Picks the targets, then gives label i the name of target i before starting the countdown.
	/// </summary>
	public void OnBeginGame() {
		InitializeNewItems();
		
		int i = 0;
		foreach(int index in _desiredThings) {
			_theTenThings.Add(index);
			_names[i].Text = _hiddenThings[index].itemname;
			i++;
		}
		
		StartCountdown();
	}
	
	/// <summary>
	/// Shuffles the indices 0 to 49 with 350 random pair swaps; a pair with a equal to b leaves the
	/// list unchanged. It keeps the first ten as targets and copies them into _theTenThings.
	/// Integer Random.Range excludes its upper bound, so every index stays within 0 to 49.
	/// </summary>
	protected static void InitializeNewItems() {
		int i = 0;			
		
		//pick our 50 things (always in same order; no duplicates)
		_desiredThings = new List<int>();
		for (i = 0; i < 50; i++) {
			_desiredThings.Add(i);
		}
		
		//now shuffle
		for(i=0;i<350;i++) {
			int a = UnityEngine.Random.Range(0, 50);
			int b = UnityEngine.Random.Range(0, 50);
			int temp = _desiredThings[a];
			_desiredThings[a] = _desiredThings[b];
			_desiredThings[b] = temp;
		}
		
		//now we have 50 random items.  let's take only the top 10
		_desiredThings.RemoveRange(10,40);
		
		//now we need to make a list of just the ten.
		_theTenThings = new List<int>();
		i = 0;
		foreach(int c in _desiredThings) {
			_theTenThings.Add(c);
			i++;
		}
	}
	
	/// <summary>
	/// Runs when the countdown ends. It enables pause, zeroes the clock and the last-find time so
	/// the first find is graded from round start, and attaches the tap listener.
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
	
	// Pauses the game
	protected void PauseGame()
	{
		_paused = true;
	}	

	/// <summary>
	/// Sets _paused so Update stops. It also disables pause, restores sound and reports a minigame
	/// play to the quest system.
	/// </summary>
	protected void EndGame(){
		_paused = true;
		_gameEnding = true;
		SetPauseButtonEnabled(false);
		MuteSound(false);
		QuestManager.instance.HandleQuestRelatedAction(eQuestActionType.playMinigame);
	}
	
	/// <summary>
	/// ResetGame leaves the time label blank, so it is set again here to the full round, which
	/// GetTimeString renders as "1:30". The tap listener is detached until the next countdown
	/// completes.
	/// </summary>
	public void RestartGame()
	{
		ResetGame();
		removeListenersFromThings();
		_elapsedGameTime = 0; 
		_currentScore = 0;
		_timeText.Text = GetTimeString(TIME_BONUS_LENGTH);
		_scoreText.Text = "0";
		_speedBar.Value = 0;
		SetPauseButtonEnabled(false);
		_elapsedGameTime = 0;
		_gameEnding = false;
	}
	private void CountdownComplete(){
		_countdownText.Hide(true);
		_elapsedGameTime = 0;
		_doCountdown = false;
		StartGame();	
	}
	/// <summary>
	/// The time label is set and then blanked, so it ends up empty. This also brings in the
	/// instructions panel and pauses Update.
	/// </summary>
	protected void ResetGame()
	{
		_timeText.Text = GetTimeString(TIME_BONUS_LENGTH);
		_speedBar.Value = 0;
		SetPauseButtonEnabled(false);
		_elapsedGameTime = 0;
		_currentScore = 0;
		_timeText.Text = string.Empty;
		_scoreText.Text = string.Empty + _currentScore;
		
		_paused = true;
		_gameEnding = false;
		
		UIPanelManager.instance.BringIn("AtticInstructionsPanel");
	}
	
	/// <summary>
	/// 65400 ms is 65.4 s, which gives 1 minute and 5.4 s, floored to "1:05". Zero or negative
	/// input returns "0:00".
	/// </summary>
	public string GetTimeString(int milliseconds)
	{
		float time = milliseconds/1000f;
		if (time <= 0){
			return "0:00";
		}
	    float t = time;
        int minutes = Mathf.FloorToInt(t / 60);
        t -= minutes * 60;
        int seconds = Mathf.FloorToInt(t);
		string timeString = string.Empty;
		timeString += minutes + ":";
		if (seconds < 10){
			timeString += "0";
		}
		timeString += string.Empty + seconds;
		return timeString;
	}
	

	
	private void Update(){
		if (_paused) {
			return;
		}
		// The frame delta is floored to whole milliseconds, so a 16.7 ms frame adds 16.
		_elapsedGameTime += Mathf.FloorToInt(Time.deltaTime * 1000);
		if (_doCountdown) {
			if (_elapsedGameTime >= COUNTDOWN_LENGTH){
				CountdownComplete();
			}else{
				int countDown = Mathf.FloorToInt((COUNTDOWN_LENGTH - _elapsedGameTime)/1000f);
				if (countDown == 0){
					_countdownText.Text = "GO!";
				}else{
					_countdownText.Text = (countDown) + string.Empty;
				}
			}
			//update speed bar
			if (_elapsedGameTime != 0) {
				// During the countdown the bar fills over 3000 ms: 1500 ms gives 0.5, and anything
				// past 3000 ms is clamped to 1.
				float sbVal = _elapsedGameTime/(COUNTDOWN_LENGTH * 0.75f);
				sbVal = (sbVal>1?1:sbVal); //clamp speedbar value to 1

				_speedBar.Value = sbVal;
			}	

			return;		
		}
		
		// Running out of time only clamps this to zero; the round ends when isGameComplete becomes
		// true.
		int timeRemaining = TIME_BONUS_LENGTH - _elapsedGameTime;
		if (timeRemaining < 0){
			timeRemaining = 0;
		}
		
		if (!_gameEnding) {
			
			_timeText.Text = GetTimeString(timeRemaining);

			_scoreText.Text = string.Empty + _currentScore;
			_speedBar.Value = (timeRemaining/(float)TIME_BONUS_LENGTH);
		}
		
		if (_gameEnding || isGameComplete()) {
			
			if (!_gameEnding) {
			
				//time bonus per remaining second
				if (timeRemaining > 0) {
					// Only whole seconds earn the bonus: 42750 ms left pays for 42 seconds.
					int bonus = AtticSuccessPanel.SCORE_PER_REMAINING_SECOND * (timeRemaining/1000);
					
					_currentScore += bonus;
					_scoreText.Text = string.Empty + _currentScore;
				}
			
				// Setting _gameEnding makes the bonus branch run once. The clock keeps running
				// until the panel time is reached.
				_gameEnding = true;
				_paused = false;
				_showSuccessPanelTime = _elapsedGameTime + TIME_TO_WAIT_AT_END;
				
			}
			
			if (_elapsedGameTime >= _showSuccessPanelTime) {
				// This approximates the time left at completion, less any frame overshoot.
				// Completing at 50000 ms shows the panel at 52100 ms or later, giving about 40000.
				// The value is not clamped and goes negative when the round took longer than 90 s.
				int timeLeft = TIME_BONUS_LENGTH - (_elapsedGameTime - TIME_TO_WAIT_AT_END);
				
				//bring in success panel
				_paused = true;
				// EndGame pauses Update, so this block runs once.
				EndGame();
				AtticSuccessPanel.SetStats(_currentScore,timeLeft);
				AppraisalGameController.SetRoundOneScore(_currentScore);
				UIPanelManager.instance.BringIn("AtticSuccessPanel");
				
			}
			
		}
	}

	/// <summary>
	/// Each call adds one more subscription to the static event, so it must stay paired with
	/// removeListenersFromThings.
	/// </summary>
	protected void addListenersToThings()
	{
		print("Adding listeners to things...");
		FingerGestures.OnFingerDown += FingerGestures_OnFingerDown;
	}


	protected void removeListenersFromThings()
	{
		print("Removing listeners from things...");
		FingerGestures.OnFingerDown -= FingerGestures_OnFingerDown;
	}

	/// <summary>
	/// Collects every collider under the finger on the GUI camera's layers and credits the first
	/// wanted item found. RaycastAll results are not sorted by distance, so when items overlap, the
	/// one credited depends on array order.
	/// </summary>
	public void FingerGestures_OnFingerDown(int fingerIndex, Vector2 fingerPos)
	{
		print("ON FINGER DOWN");

       // ignore secondary fingers, and taps while the game is paused
       if (fingerIndex != 0 || _paused)
           return;
		
		RaycastHit[] hits = Physics.RaycastAll(ezcam.ScreenPointToRay(new Vector3(fingerPos.x, fingerPos.y, 0)), float.PositiveInfinity, ezcam.cullingMask);
		foreach (RaycastHit hit in hits) {
			
			HiddenThing thing = hit.collider.gameObject.GetComponent<HiddenThing>();
			
			if (thing) {
				print("Hit on " + thing.itemname);
				// Found slots hold -1, so an item is credited at most once.
				if (_desiredThings.Contains(thing.number)) {
					onFoundThing(thing,thing.number);
					break;
				}
			} else {
				print("Hit on " + hit.collider.gameObject.name + " but it isn't a hidden object.");
			}
		}
	}

	protected void onFoundThing(HiddenThing t, int itemIndex) {
		print("You wanted this " + t.itemname + "! Good job!");
	
		int foundAt = -1; //index
		// The slot index matches the item's label, which is blanked below.
		for (int i = 0; i < 10; i++) {
			if (_desiredThings[i] == t.number) {
				foundAt = i;
			}
		}
	
		if (foundAt == -1) {
			print("This is impossible? I thought we wanted this item?");
			return;
		}
	
		
		t.HideMe();

		//disable that name label
		_names[foundAt].Text = string.Empty;
		
		//disable that entry in our list
		_desiredThings[foundAt] = -1;
		
		int timeSinceLastFind = _elapsedGameTime - _timeOfLastFind;
		int scoreAdded = 500;
		string comment = "very fast";
		
		// The score depends on the gap since the last find: under 1 s earns 1250, under 2 s earns
		// 1000, under 3 s earns 750, and otherwise 500 with no comment. The initial values are
		// always overwritten.
		if (timeSinceLastFind < 1000) {
			scoreAdded = 1000 + 250;
			comment = "astounding!!";
		} else if (timeSinceLastFind < 2000) {
			scoreAdded = 1000;
			comment = "very fast!";
		} else if (timeSinceLastFind < 3000) {
			scoreAdded = 1000 - 250;
			comment = "fast";
		} else {
			scoreAdded = 1000 - 500;
			comment = string.Empty;
		}
		
		// The floating text appears at the found item's position.
		_floatingTextGreen.transform.localPosition = new Vector3(t.transform.localPosition.x,t.transform.localPosition.y,1);
		_floatingTextGreen.displayFloatingText(scoreAdded + " " + comment);
	
		_currentScore += scoreAdded;
		
		_timeOfLastFind = _elapsedGameTime;
	}

	/// <summary>
	/// Plays the hint animation on the first unfound target in label order.
	/// </summary>
	protected void giveHint() {
		if (isGameComplete()) {
			return;
		}
		for (int i=0;i<10;i++){
			if (_desiredThings[i] != -1) {
				_hiddenThings[_desiredThings[i]].doHintAnimation();
				break;
			}
		}
	}
	
	/// <summary>
	/// True once all ten target slots hold -1.
	/// </summary>
	protected bool isGameComplete() {
		for (int i = 0; i < 10; i++) {
			if (_desiredThings[i] != -1) {
				return false;
			}
		}
		return true;
	}
}
