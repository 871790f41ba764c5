using UnityEngine;

// The scene "UIScene": the house, its cameras, the HUD and the house panels, as the scripts look them up.
public static class HouseScene
{
	public static void Build()
	{
		CommonObjects.Build();
		MetalDetectorManager.dispose(); // made afresh with this scene's grid and sound, the detector off

		// the house: HouseBuilder builds floors, walls and objects from the house XML under it
		GameObject architecture = SceneKit.Make( "House Architecture", null, typeof( Grid ), typeof( HouseBuilder ) );
		SceneKit.Make( "Items", architecture.transform );

		// the overview camera turns around a pivot in the middle of the house
		GameObject pivot = SceneKit.Make( "Camera2 Pivot", null );
		// The pivot is at the same point as PlayerSpawn. The camera sits 1400 up and 1400 back,
		// and atan(1400 / 1400) is 45 degrees, the pitch that aims it at the pivot.
		pivot.transform.position = new Vector3( 2048, 0, 2176 );
		GameObject cameraObject = SceneKit.Make( "Camera2", pivot.transform, typeof( Camera ), typeof( ZoomCamera ), typeof( CameraControl ) );
		cameraObject.tag = "MainCamera";
		cameraObject.transform.localPosition = new Vector3( 0, 1400, -1400 );
		cameraObject.transform.localRotation = Quaternion.Euler( 45, 0, 0 );
		// The field is named by a string, here and in every SceneKit.Set. Renaming a field in its
		// script breaks the match with these strings.
		SceneKit.Set( cameraObject.GetComponent<CameraControl>(), "cameraPivot", pivot.transform );
		Camera cam2 = cameraObject.GetComponent<Camera>();
		// If no layer is named "GUI", NameToLayer returns -1, and 1 << -1 shifts by 31, so layer
		// 31 is the one left out.
		cam2.cullingMask = ~( 1 << LayerMask.NameToLayer( "GUI" ) ); // the UI's layer is drawn by the EZGui Camera

		HouseGame houseGame = SceneKit.Make( "HouseGame", null ).AddComponent<HouseGame>();
		houseGame.cam2 = cam2;
		houseGame.cam2Zoom = cameraObject.GetComponent<ZoomCamera>();
		houseGame.marker = SceneKit.Make( "Marker", null, typeof( MeshRenderer ) );
		houseGame.marker.SetActive( false );

		SceneKit.Make( "PlayerSpawn", null ).transform.position = new Vector3( 2048, 0, 2176 );

		// renders the store copy of the current character for the portraits; away from the house
		GameObject headCamera = SceneKit.Make( "HeadCamera", null, typeof( Camera ) );
		headCamera.transform.position = new Vector3( -1000, 44, -60 );
		// Copied after cam2's mask is set, so the portraits leave out the GUI layer too.
		headCamera.GetComponent<Camera>().cullingMask = cam2.cullingMask;

		// Added disabled, so Unity calls none of its update methods until it is enabled.
		SceneKit.Make( "OopsStartDebug", null ).AddComponent<DetectLeaks>().enabled = false;

		UIPanelManager panelManager = SceneKit.Make( "PanelManager", null ).AddComponent<UIPanelManager>();
		PopupPanel popupPanel = BuildPopupPanel( panelManager.transform );
		UIPanel disasterPopupPanel = BuildDisasterPopupPanel( panelManager.transform );
		BuildSettingsPanel( panelManager.transform );
		// StatsPanel must exist before BuildFamilyTreePanel runs, because that method finds it by
		// name under the panel manager to add its Family Tree button.
		BuildStatsPanel( panelManager.transform );
		BuildStorePanels( panelManager.transform );
		// opened by the fridge and the newspaper (CharacterControls); no script of their own
		ClosablePanel<UIPanel>( "OpenFridgePanel", "Fridge", panelManager );
		ClosablePanel<UIPanel>( "NewspaperPanel", "Newspaper", panelManager );
		ClosablePanel<UIPanel>( "TestGifts", "Gifts", panelManager ); // the debug panel's; no script of its own
		BuildDebugPanel( panelManager );
		BuildItemLimitPanels( panelManager );
		BuildServicesPanel( panelManager );
		BuildStorkPanel( panelManager );
		BuildClaimScreen( panelManager );
		BuildInsurancePanel( panelManager );
		BuildSeedPanels( panelManager );
		BuildFriendsPanel( panelManager );
		BuildInboxPanel( panelManager );
		// open the attic and appraisal games (Minigames/AtticGame, Minigames/AppraisalGame) over the house
		SceneKit.Make( "AtticGameLauncher", null, typeof( AtticGameLauncher ), typeof( AppraisalGameLauncher ) );
		SceneKit.Make( "HiddenObjectGameLauncher", null, typeof( HiddenObjectGameLauncher ) ); // the garage, cellar, closet and shed games
		BuildDrivingGameLauncher();
		BuildLeaveNestPanel( panelManager );
		BuildFamilyTreePanel( panelManager );
		// These three careers share ShiftMinigame with no extra controls; the others below get
		// their own game type and controls.
		foreach( string career in new[] { "Finance", "Jewelry", "Writing" } )
			Minigame<ShiftMinigame>( career, panelManager.transform );
		ArtControls( Minigame<ArtMinigame>( "Art", panelManager.transform ) );
		BuildFashionShow( Minigame<FashionMinigame>( "Fashion", panelManager.transform ) );
		ComputingControls( Minigame<ComputingMinigame>( "Computing", panelManager.transform ) );

		EZGUIController ezgui = SceneKit.Make( "EZGUIController", null ).AddComponent<EZGUIController>();
		// BuildHud needs houseGame for the House View button.
		HUDController hud = BuildHud( ezgui, houseGame );
		// Comes after BuildHud, because the quest button goes into the HUD's TopRightPanel.
		BuildQuestPanel( panelManager.transform, hud.transform );
		// These paths must match the names made in BuildHud. Transform.Find returns null for a
		// missing one, and GetComponent then throws.
		ezgui.topBarPanel = hud.transform.Find( "TopBarPanel" ).GetComponent<UIPanel>();
		ezgui.topRightPanel = hud.transform.Find( "TopRightPanel" ).GetComponent<UIPanel>();
		ezgui.disasterPopupPanel = disasterPopupPanel;
		ezgui.panelManager = panelManager;
		ezgui.houseGame = houseGame;
		ezgui.hudCharacter = hud.transform.Find( "TopBarPanel/TopBarBack/Character" ).GetComponent<SimpleSprite>();
		ezgui.cam2 = cam2;
		// _popupPanel is set by name, while the other controller fields above are assigned
		// directly.
		SceneKit.Set( ezgui, "_popupPanel", popupPanel );
		ConsoleHooks( ezgui );

		SceneKit.Make( "UIManager", null, typeof( UIManager ) );

		// the family's models come in once the scene is up, before the house is built around them
		SceneKit.Make( "Family", null, typeof( FamilySpawner ) );
	}

	// The controller's debug hooks on the in-game console, by their method names: "TriggerIceCreamTruck" brings the truck
	// at once; the low item limit, a visit to the test friend, driving and the way home.
	static void ConsoleHooks( EZGUIController ezgui )
	{
		// Each command ignores its arguments and returns its reply. ToggleDrivable reads the
		// setting after toggling, so it reports the new state.
		DebugConsole.RegisterCommand( "TriggerIceCreamTruck", args => { ezgui.TriggerIceCreamTruck(); return "ice cream truck"; } );
		DebugConsole.RegisterCommand( "LowItemLimit", args => { ezgui.LowItemLimit(); return "low item limit"; } );
		DebugConsole.RegisterCommand( "LoadFriend", args => { ezgui.LoadFriend(); return "visiting a friend"; } );
		DebugConsole.RegisterCommand( "ToggleDrivable", args => { ezgui.ToggleDrivable(); return "driving " + ( Settings.DRIVING_FEATURE_ENABLED ? "on" : "off" ); } );
		DebugConsole.RegisterCommand( "DebugStartDriving", args => { ezgui.DebugStartDriving(); return "driving"; } );
		DebugConsole.RegisterCommand( "GoHome", args => { ezgui.GoHome(); return "going home"; } );
	}

	// Puts the household's members in the house when the scene starts, before the house is built (HouseGame brings the pets).
	public class FamilySpawner : MonoBehaviour
	{
		void Awake()
		{
			// GameObject.Find only finds active objects, so "Data Model/GlobalDataModel" must be
			// active when this runs.
			GlobalDataModel data = GameObject.Find( "Data Model/GlobalDataModel" ).GetComponent<GlobalDataModel>();
			Household houseHold = data.houseHold;
			houseHold.Player.AddToScene();
			// Spouse may be null; Player and Kids are used without a check.
			if( houseHold.Spouse != null )
				houseHold.Spouse.AddToScene();
			foreach( Character kid in houseHold.Kids )
				kid.AddToScene();
		}
	}

	// "House GUI/EZGui Camera/Screen Placement/HUD": the top bar, money, tool bar, camera buttons and the way home.
	static HUDController BuildHud( EZGUIController ezgui, HouseGame houseGame )
	{
		GameObject gui = SceneKit.Make( "House GUI", null ); // at the origin: the appraisal game places its shelves in world units about it
		GameObject guiCameraObject = SceneKit.Make( "EZGui Camera", gui.transform, typeof( Camera ) );
		guiCameraObject.GetComponent<Camera>().orthographic = true;
		// This is half the screen height: a 768-pixel screen gives 384, so the view is 768 units
		// tall. It is read once here, so a later change of screen height is not followed.
		guiCameraObject.GetComponent<Camera>().orthographicSize = Screen.height / 2f; // a unit a pixel
		// 1 << layer sets the GUI layer's bit alone, the inverse of cam2's mask.
		guiCameraObject.GetComponent<Camera>().cullingMask = 1 << LayerMask.NameToLayer( "GUI" ); // the UI's layer alone
		GameObject placement = SceneKit.Make( "Screen Placement", guiCameraObject.transform );
		HUDController hud = SceneKit.Make( "HUD", placement.transform ).AddComponent<HUDController>();
		Transform hudTransform = hud.transform;

		UIPanel topBar = SceneKit.Make( "TopBarPanel", hudTransform ).AddComponent<UIPanel>();
		GameObject topBarBack = SceneKit.Make( "TopBarBack", topBar.transform );
		SceneKit.Label( "CharacterNameText", topBarBack.transform, "" );
		SceneKit.Control<UISlider>( "HappinessSlider", topBarBack.transform, "" );
		// This is the HUD portrait that ezgui.hudCharacter later reaches by path.
		SceneKit.Make( "Character", topBarBack.transform, typeof( MeshRenderer ) ).AddComponent<SimpleSprite>();
		SceneKit.Control<UIBtnChangePanel>( "StatsButton", topBarBack.transform, "Stats" ).changeTo = "StatsPanel";
		Invoker( SceneKit.Control<UIButton>( "LeftCharacterButton", topBarBack.transform, "<" ), ezgui, "ChangeCharacterLeft" );
		Invoker( SceneKit.Control<UIButton>( "RightCharacterButton", topBarBack.transform, ">" ), ezgui, "ChangeCharacterRight" );

		UIPanel topRight = SceneKit.Make( "TopRightPanel", hudTransform ).AddComponent<UIPanel>();
		SceneKit.Label( "MoneyText", topRight.transform, "" );
		ItemCount itemCount = SceneKit.Make( "ItemCount", topRight.transform ).AddComponent<ItemCount>();
		// The count starts at zero against the limit: if MAX_ITEM_COUNT were 100, it would read
		// "0/100". StoreScreen's count starts the same way.
		itemCount.Text = "0/" + Settings.MAX_ITEM_COUNT;
		QuestCount questCount = SceneKit.Make( "QuestCount", topRight.transform ).AddComponent<QuestCount>();
		questCount.Text = "0";

		ToolBarPanel toolBar = SceneKit.Make( "ToolBarPanel", hudTransform ).AddComponent<ToolBarPanel>();
		UIButton expandButton = SceneKit.Control<UIButton>( "ExpandButton", toolBar.transform, "" );
		UIBtnChangePanel debugButton = SceneKit.Control<UIBtnChangePanel>( "DebugButton", toolBar.transform, "Debug" );
		debugButton.changeTo = "DebugPanel";
		SceneKit.Set( toolBar, "_expandButton", expandButton );
		SceneKit.Set( toolBar, "_debugButton", debugButton );
		SceneKit.Control<UIBtnChangePanel>( "SettingsButton", toolBar.transform, "Settings" ).changeTo = "SettingsPanel";
		SceneKit.Control<UIBtnChangePanel>( "StoreButton", toolBar.transform, "Store" ).changeTo = "StorePanel";
		SceneKit.Control<UIBtnChangePanel>( "ServicesButton", toolBar.transform, "Services" ).changeTo = "ServicesPanel";
		SceneKit.Control<UIBtnChangePanel>( "FriendsButton", toolBar.transform, "Friends" ).changeTo = "FriendsPanel";

		UIPanel rotatePanel = SceneKit.Make( "RotatePanel", hudTransform ).AddComponent<UIPanel>();
		Invoker( SceneKit.Control<UIButton>( "RotateLeftButton", rotatePanel.transform, "Rotate Left" ), ezgui, "RotateLeft" );
		Invoker( SceneKit.Control<UIButton>( "RotateRightButton", rotatePanel.transform, "Rotate Right" ), ezgui, "RotateRight" );
		Invoker( SceneKit.Control<UIButton>( "CharacterCameraButton", rotatePanel.transform, "Character View" ), ezgui, "SwitchToCharacterCamera" );
		Invoker( SceneKit.Control<UIButton>( "HouseCameraButton", rotatePanel.transform, "House View" ), houseGame, "SwitchToCam2" );

		UIButton goHomeButton = SceneKit.Control<UIButton>( "GoHomeButton", hudTransform, "Go Home" );
		goHomeButton.gameObject.AddComponent<EZScreenPlacement>();
		// The Go Home button starts hidden; the HUD holds it as _goHomeButton.
		goHomeButton.Hide( true );
		Invoker( goHomeButton, hud, "GoHome" );

		// edit mode: the way out, and the rotate and sell buttons that follow the item being placed
		EditModeController editMode = SceneKit.Make( "EditMode", placement.transform ).AddComponent<EditModeController>();
		UIButton exitEditButton = SceneKit.Control<UIButton>( "ExitEditButton", editMode.transform, "Done" );
		Invoker( exitEditButton, editMode, "Exit" );
		UIPanel placementButtons = SceneKit.Make( "PlacementButtons", editMode.transform, typeof( EZScreenPlacement ) ).AddComponent<UIPanel>();
		Invoker( SceneKit.Control<UIButton>( "RotateItemButton", placementButtons.transform, "Rotate" ), editMode, "Rotate" );
		Invoker( SceneKit.Control<UIButton>( "SellItemButton", placementButtons.transform, "Sell" ), editMode, "Sell" );
		SceneKit.Set( editMode, "exitButton", exitEditButton );
		SceneKit.Set( editMode, "placementButtons", placementButtons );
		// GameObject.Find does not return inactive objects, so the controller has them through the
		// fields set above.
		exitEditButton.gameObject.SetActive( false );
		placementButtons.gameObject.SetActive( false );

		SceneKit.Set( hud, "_topBarPanel", topBar );
		SceneKit.Set( hud, "_topRightPanel", topRight );
		SceneKit.Set( hud, "_toolBarPanel", toolBar );
		SceneKit.Set( hud, "_rotatePanel", rotatePanel );
		SceneKit.Set( hud, "_debugButton", debugButton );
		SceneKit.Set( hud, "_goHomeButton", goHomeButton );
		SceneKit.Set( hud, "_questCount", questCount );
		SceneKit.Set( hud, "_itemCount", itemCount );
		return hud;
	}

	/// <summary>
	/// Names the method the control invokes on script. The string must match a method of that
	/// script.
	/// </summary>
	static void Invoker( AutoSpriteControlBase control, MonoBehaviour script, string method )
	{
		control.scriptWithMethodToInvoke = script;
		control.methodToInvoke = method;
	}

	// The one popup (EZGUIController.AddPopup): title, message and up to three buttons.
	static PopupPanel BuildPopupPanel( Transform panelManager )
	{
		PopupPanel popup = SceneKit.Panel<PopupPanel>( "PopupPanel", panelManager );
		popup.titleLabel = SceneKit.Label( "TitleLabel", popup.transform, "" );
		popup.mainLabel = SceneKit.Label( "MainLabel", popup.transform, "" );
		popup.leftButton = SceneKit.Control<UIBtnChangePanel>( "LeftButton", popup.transform, "" );
		popup.centerButton = SceneKit.Control<UIBtnChangePanel>( "CenterButton", popup.transform, "" );
		popup.rightButton = SceneKit.Control<UIBtnChangePanel>( "RightButton", popup.transform, "" );
		return popup;
	}

	// Read by DisasterManager: the repair / claim / ignore choice for a disaster.
	static UIPanel BuildDisasterPopupPanel( Transform panelManager )
	{
		// None of these parts is stored in a field; they are reached by these names.
		UIPanel panel = SceneKit.Panel<UIPanel>( "DisasterPopupPanel", panelManager );
		SceneKit.Label( "PopupLabel", panel.transform, "" );
		SceneKit.Label( "PopupText", panel.transform, "" );
		SceneKit.Control<UIButton>( "RepairButton", panel.transform, "Repair" );
		SceneKit.Control<UIButton>( "ClaimButton", panel.transform, "Claim" );
		SceneKit.Control<UIButton>( "IgnoreButton", panel.transform, "Ignore" );
		return panel;
	}

	// "Minigame" + career: the panel a shift of that career brings in, holding the game in a child of the same name
	// (CharacterControls); the No Thanks button skips the game.
	static T Minigame<T>( string career, Transform panelManager ) where T : MinigamePanel
	{
		Transform panel = SceneKit.Panel<UIPanel>( "Minigame" + career, panelManager ).transform;
		// The game shares the panel's name but is its child, so "MinigameArt/MinigameArt" reaches
		// the game.
		T game = SceneKit.Make( "Minigame" + career, panel ).AddComponent<T>();
		Invoker( SceneKit.Control<UIButton>( "NoThanksButton", game.transform, "No Thanks" ), game, "NoThanksButtonPressed" );
		return game;
	}

	// The circuit game's Play Now button, its time bar and the electron that runs along a solved circuit; the tiles
	// come from the prefabs when a round starts (ComputingMinigame).
	static void ComputingControls( ComputingMinigame game )
	{
		game.playNowButton = SceneKit.Control<UIButton>( "PlayNowButton", game.transform, "Play Now" );
		Invoker( game.playNowButton, game, "PlayNowButtonPressed" );
		SceneKit.Control<UIProgressBar>( "Timer", game.transform, "" );
		game._electron = SceneKit.Make( "Electron", game.transform ).AddComponent<BallAnimation>();
		game._electron.gameObject.SetActive( false );
	}

	// The fashion show (FashionMinigame): Play Now, the "Timer" bar, New Rack, the count of outfits, the score and its
	// floating "+1000"; the model (ModelStand) on the game with the style it shows, the spot it is dressed on and its
	// Submit button. The rack's garments come from the prefab Gui/Minigames/RackItem.
	static void BuildFashionShow( FashionMinigame game )
	{
		Transform t = game.transform;
		game.playNowButton = SceneKit.Control<UIButton>( "PlayNowButton", t, "Play Now" );
		Invoker( game.playNowButton, game, "PlayNowButtonPressed" );
		SceneKit.Control<UIProgressBar>( "Timer", t, "" );
		SceneKit.Set( game, "_newRackBtn", SceneKit.Control<UIButton>( "NewRackButton", t, "New Rack" ) );
		SceneKit.Set( game, "_submitCountTxt", SceneKit.Label( "SubmitCountText", t, "" ) );
		SceneKit.Set( game, "_scoreTxt", SceneKit.Label( "ScoreText", t, "" ) );
		SceneKit.Set( game, "flooatingText", SceneKit.FloatingText( "FloatingTextController", t ) );

		ModelStand model = game.gameObject.AddComponent<ModelStand>();
		SceneKit.Set( model, "_modelItemAsset", Resources.Load( "Gui/Minigames/ModelItem", typeof( GameObject ) ) );
		SceneKit.Set( model, "_modelSpot", SceneKit.Make( "ModelSpot", t ).transform );
		SceneKit.Set( model, "_styleTxt", SceneKit.Label( "StyleText", t, "" ) );
		UIButton submit = SceneKit.Control<UIButton>( "SubmitButton", t, "Submit" );
		submit.gameObject.SetActive( false );
		SceneKit.Set( model, "_submitBtn", submit );
	}

	// The art shift: how to play, Play Now, the timer bar, the you-won sprite and the jigsaw, whose pieces are toggle
	// buttons with a state for each fragment of the picture (the pictures are art, blank here).
	static void ArtControls( ArtMinigame game )
	{
		Transform t = game.transform;
		game.howToPlayText = SceneKit.Label( "HowToPlayText", t, "Tap two pieces to swap them. Put the picture together before the time runs out!" );
		game.youWonSprite = SceneKit.Make( "YouWonSprite", t, typeof( MeshRenderer ) ).AddComponent<PackedSprite>();
		game.playNowButton = SceneKit.Control<UIButton>( "PlayNowButton", t, "Play Now" );
		Invoker( game.playNowButton, game, "PlayNowButtonPressed" );
		SceneKit.Control<UIProgressBar>( "Timer", t, "" );
		ArtJigsawPuzzle jigsaw = game.jigsawPuzzle = SceneKit.Make( "JigsawPuzzle", t ).AddComponent<ArtJigsawPuzzle>();
		jigsaw.pieceAsset = EngineLoop.BuildAsset( JigsawPiece );
		jigsaw.topLeft = new Vector2( -150, 150 );
		jigsaw.spacing = 75;
	}

	// The jigsaw's piece, an asset the puzzle copies: a state for each fragment of the hardest board (5 x 5)
	static GameObject JigsawPiece()
	{
		UIStateToggleBtn piece = SceneKit.Make( "JigsawPiece", null, typeof( MeshRenderer ) ).AddComponent<UIStateToggleBtn>();
		// There are 25 states, "fragment0" to "fragment24", one for each square of the 5 x 5
		// board.
		piece.states = new string[25];
		for( int i = 0; i < piece.states.Length; i++ )
			piece.states[i] = "fragment" + i;
		return piece.gameObject;
	}

	/// <summary>
	/// Every closable panel gets a "TitleLabel" and a "CloseButton" whose press invokes Dismiss on
	/// the panel manager.
	/// </summary>
	static T ClosablePanel<T>( string name, string title, UIPanelManager panelManager ) where T : UIPanel
	{
		T panel = SceneKit.Panel<T>( name, panelManager.transform );
		SceneKit.Label( "TitleLabel", panel.transform, title );
		Invoker( SceneKit.Control<UIButton>( "CloseButton", panel.transform, "Close" ), panelManager, "Dismiss" );
		return panel;
	}

	// The tool bar's Debug button brings it in: a page of DebugPanel.NUMBER_OF_BUTTONS buttons "op-a".."op-n" that
	// DebugPanelController captions and runs, the page buttons and the version.
	static void BuildDebugPanel( UIPanelManager panelManager )
	{
		DebugPanel debug = ClosablePanel<DebugPanel>( "DebugPanel", "Debug", panelManager );
		for( int i = 0; i < DebugPanel.NUMBER_OF_BUTTONS; i++ )
			SceneKit.Control<UIButton>( "op-" + (char)( 'a' + i ), debug.transform, "" );
		SceneKit.Control<UIButton>( "PreviousPageButton", debug.transform, "<" );
		SceneKit.Control<UIButton>( "NextPageButton", debug.transform, ">" );
		SceneKit.Set( debug, "_version", SceneKit.Label( "VersionLabel", debug.transform, "" ) );
	}

	// The item limit: the store screen's Item Limit button brings in the intro, whose Done shows the house's count
	// against the limit (OverItemLimitPanel), with the way into edit mode when there are too many.
	static void BuildItemLimitPanels( UIPanelManager panelManager )
	{
		ItemLimitIntroPanel intro = SceneKit.Panel<ItemLimitIntroPanel>( "ItemLimitIntroPanel", panelManager.transform );
		SceneKit.Set( intro, "_mainLabel", SceneKit.Label( "MainLabel", intro.transform, "" ) );
		SceneKit.Control<UIButton>( "DoneButton", intro.transform, "Done" );

		OverItemLimitPanel over = SceneKit.Panel<OverItemLimitPanel>( "OverItemLimitPanel", panelManager.transform );
		Transform t = over.transform;
		SceneKit.Set( over, "_title", SceneKit.Label( "TitleLabel", t, "" ) );
		SceneKit.Set( over, "_mainLabel", SceneKit.Label( "MainLabel", t, "" ) );
		SceneKit.Set( over, "_itemCount", SceneKit.Label( "ItemCount", t, "" ) );
		SceneKit.Set( over, "_editButton", SceneKit.Control<UIButton>( "EditModeButton", t, "Edit" ) );
		SceneKit.Control<UIButton>( "DoneButton", t, "Done" );
	}

	// The tool bar's Services button brings it in: its buttons bring in the services, the dating one hidden for the
	// married. Real estate, career and dating have no script of their own.
	static void BuildServicesPanel( UIPanelManager panelManager )
	{
		ServicesPanel services = ClosablePanel<ServicesPanel>( "ServicesPanel", "Services", panelManager );
		SceneKit.Control<UIButton>( "RealEstateButton", services.transform, "Real Estate" );
		SceneKit.Control<UIButton>( "InsuranceButton", services.transform, "Insurance" );
		SceneKit.Control<UIButton>( "CareerButton", services.transform, "Career" );
		SceneKit.Set( services, "_datingButton", SceneKit.Control<UIButton>( "DatingButton", services.transform, "Dating" ) );
		SceneKit.Control<UIButton>( "StorkButton", services.transform, "Stork" );
		ClosablePanel<UIPanel>( "RealEstatePanel", "Real Estate", panelManager );
		ClosablePanel<UIPanel>( "CareerPanel", "Career", panelManager );
		ClosablePanel<UIPanel>( "DatingPanel", "Dating", panelManager );
	}

	// The stork's wheel: a spinner that the spin button's torque turns until its drag stops it, and a glow a sector.
	static void BuildStorkPanel( UIPanelManager panelManager )
	{
		StorkPanel stork = ClosablePanel<StorkPanel>( "StorkPanel", "Stork", panelManager );
		GameObject spinner = SceneKit.Make( "Spinner", stork.transform, typeof( Rigidbody ) );
		// A drag of 1 slows the wheel to a stop; with 0 it would keep turning.
		spinner.GetComponent<Rigidbody>().angularDrag = 1f;
		SceneKit.Set( stork, "_spinner", spinner );
		for( int i = 1; i <= 3; i++ )
			SceneKit.Set( stork, "_glow" + i, SceneKit.Make( "Glow" + i, stork.transform, typeof( MeshRenderer ) ).AddComponent<PackedSprite>() );
		SceneKit.Set( stork, "_spinButton", SceneKit.Control<UIButton>( "SpinButton", stork.transform, "Spin" ) );
	}

	// Brought in by the disaster popup's Claim when the household is insured: its text and the claim button.
	static void BuildClaimScreen( UIPanelManager panelManager )
	{
		ClaimScreen claim = ClosablePanel<ClaimScreen>( "ClaimScreen", "Insurance Claim", panelManager );
		SceneKit.Set( claim, "_claimText", SceneKit.Label( "ClaimText", claim.transform, "" ) );
		SceneKit.Control<UIButton>( "ClaimButton", claim.transform, "Claim" );
	}

	// Brought in by the services panel's insurance button: a button named after each insurance, which buys it.
	static void BuildInsurancePanel( UIPanelManager panelManager )
	{
		InsurancePanel insurance = ClosablePanel<InsurancePanel>( "InsurancePanel", "Insurance", panelManager );
		// There is one button for each type, named by type.name with an empty caption, in the
		// order of InsurancePanel.TYPES.
		foreach( InsuranceType type in InsurancePanel.TYPES )
			SceneKit.Control<UIButton>( type.name, insurance.transform, "" );
	}

	// A garden plot's seeds: a row a plant with its name, price and "<plant>PurchaseButton"; and the way to gift seeds.
	static void BuildSeedPanels( UIPanelManager panelManager )
	{
		SeedSelectionPanel seeds = ClosablePanel<SeedSelectionPanel>( "SeedSelectionPanel", "Plant a Seed", panelManager );
		// allTypes[0] gets no row: four types give three rows, from allTypes[1] to allTypes[3]. An
		// empty allTypes makes the size -1, and creating the array throws OverflowException.
		SeedSelectionPanel.SeedInfo[] infos = new SeedSelectionPanel.SeedInfo[PlantSeedType.allTypes.Length - 1];
		for( int i = 0; i < infos.Length; i++ )
		{
			string plant = PlantSeedType.allTypes[i + 1].name;
			Transform row = SceneKit.Make( plant, seeds.transform ).transform;
			infos[i] = new SeedSelectionPanel.SeedInfo();
			infos[i].name = plant;
			infos[i].nameText = SceneKit.Label( "NameText", row, plant );
			infos[i].priceText = SceneKit.Label( "PriceText", row, "" );
			infos[i].purchaseButton = SceneKit.Control<UIButton>( plant + "PurchaseButton", row, "Plant" );
		}
		SceneKit.Set( seeds, "_seedInfo", infos );
		SceneKit.Control<UIBtnChangePanel>( "GiftSeedsButton", seeds.transform, "Gift Seeds" ).changeTo = "SeedTypeSelectionPanel";

		SeedTypeSelectionPanel gift = ClosablePanel<SeedTypeSelectionPanel>( "SeedTypeSelectionPanel", "Gift Seeds", panelManager );
		SceneKit.Control<UIButton>( "SendGiftButton", gift.transform, "Send Seeds" );
	}

	// The tool bar's Friends button brings it in: a box a friend and the player (the Gui/Social/FBFriendBox prefab) in a
	// list the left and right buttons scroll, and the invite button.
	static void BuildFriendsPanel( UIPanelManager panelManager )
	{
		FriendsPanel friends = ClosablePanel<FriendsPanel>( "FriendsPanel", "Friends", panelManager );
		Transform t = friends.transform;
		SceneKit.Set( friends, "friendList", SceneKit.Make( "FriendList", t ).AddComponent<AFUIScrollList>() );
		SceneKit.Set( friends, "_inviteFriendsButton", SceneKit.Control<UIButton>( "InviteFriendButton", t, "Invite Friends" ) );
		SceneKit.Set( friends, "_facebookFriendsBoxResourcePath", "Gui/Social/FBFriendBox" );
		SceneKit.Control<UIButton>( "LeftButton", t, "<" );
		SceneKit.Control<UIButton>( "RightButton", t, ">" );
	}

	// Brought in by the mailbox and the debug panel: a row a message (InboxListItem), the selected one's title and
	// description, and the accept button.
	static void BuildInboxPanel( UIPanelManager panelManager )
	{
		InboxPanel inbox = ClosablePanel<InboxPanel>( "InboxPanel", "Inbox", panelManager );
		Transform t = inbox.transform;
		SceneKit.Set( inbox, "_messageList", SceneKit.Make( "MessageList", t ).AddComponent<UIScrollList>() );
		// The list item is built as an asset with no parent, outside the inbox.
		SceneKit.Set( inbox, "_inboxListItemPrefab", EngineLoop.BuildAsset( () => SceneKit.Control<InboxListItem>( "InboxListItem", null, "" ).gameObject ) );
		SceneKit.Set( inbox, "_titleText", SceneKit.Label( "MessageTitleText", t, "" ) );
		SceneKit.Set( inbox, "_descriptionText", SceneKit.Label( "MessageDescriptionText", t, "" ) );
		Invoker( SceneKit.Control<UIButton>( "AcceptButton", t, "Accept" ), inbox, "AcceptPressed" );
	}

	// Opens the driving game (the prefab Minigames/DrivingGame) for a vehicle of the house that is clicked.
	static void BuildDrivingGameLauncher()
	{
		SceneKit.Make( "DrivingGameLauncher", null, typeof( DrivingGameLauncher ) );
	}

	// The stats panel's Leave the Nest for a grown child: college, work or marriage, or cancel.
	static void BuildLeaveNestPanel( UIPanelManager panelManager )
	{
		LeaveNestPanel leave = SceneKit.Panel<LeaveNestPanel>( "LeaveNestPanel", panelManager.transform );
		SceneKit.Set( leave, "_mainLabel", SceneKit.Label( "MainLabel", leave.transform, "" ) );
		SceneKit.Control<UIButton>( "CollegeButton", leave.transform, "College" );
		SceneKit.Control<UIButton>( "WorkButton", leave.transform, "Work" );
		SceneKit.Control<UIButton>( "MarriageButton", leave.transform, "Marriage" );
		SceneKit.Control<UIButton>( "Cancel", leave.transform, "Cancel" );
	}

	// The family tree, from the stats panel: the player's and the spouse's names and portraits, and a row a former
	// kid (the Gui/ChildItem prefab).
	static void BuildFamilyTreePanel( UIPanelManager panelManager )
	{
		FamilyTreePanel tree = ClosablePanel<FamilyTreePanel>( "FamilyTreePanel", "Family Tree", panelManager );
		Transform t = tree.transform;
		SceneKit.Set( tree, "characterMaterial", new Material( (Shader)null ) );
		SceneKit.Set( tree, "characterRender", new RenderTexture() );
		SceneKit.Set( tree, "list", SceneKit.Make( "ChildList", t ).AddComponent<UIScrollList>() );
		SceneKit.Set( tree, "playerName", SceneKit.Label( "PlayerName", t, "" ) );
		SceneKit.Set( tree, "spouseName", SceneKit.Label( "SpouseName", t, "" ) );
		SceneKit.Set( tree, "playerImage", SceneKit.Make( "PlayerImage", t, typeof( MeshRenderer ) ).AddComponent<SimpleSprite>() );
		SceneKit.Set( tree, "spouseImage", SceneKit.Make( "SpouseImage", t, typeof( MeshRenderer ) ).AddComponent<SimpleSprite>() );
		// Transform.Find returns null if StatsPanel has not been built yet.
		SceneKit.Control<UIBtnChangePanel>( "FamilyTreeButton", panelManager.transform.Find( "StatsPanel" ), "Family Tree" ).changeTo = "FamilyTreePanel";
	}

	static void BuildSettingsPanel( Transform panelManager )
	{
		SettingsPanel settings = SceneKit.Panel<SettingsPanel>( "SettingsPanel", panelManager );
		settings.settingsMusicVolumeSlider = SceneKit.Control<UISlider>( "MusicVolumeSlider", settings.transform, "" );
		settings.settingsEffectsVolumeSlider = SceneKit.Control<UISlider>( "EffectsVolumeSlider", settings.transform, "" );
		SceneKit.Control<UIButton>( "PlayNextTrackButton", settings.transform, "Next Track" );
		SceneKit.Control<UIButton>( "LogoutButton", settings.transform, "Log Out" );
		SceneKit.Control<UIButton>( "VisitAmfamButton", settings.transform, "bravebex.com" );
	}

	static void BuildStatsPanel( Transform panelManager )
	{
		StatsPanel stats = SceneKit.Panel<StatsPanel>( "StatsPanel", panelManager );
		Transform t = stats.transform;
		SceneKit.Set( stats, "characterMaterial", new Material( (Shader)null ) );
		SceneKit.Set( stats, "characterRender", new RenderTexture() );
		SceneKit.Set( stats, "characterImage", SceneKit.Make( "CharacterImage", t, typeof( MeshRenderer ) ).AddComponent<SimpleSprite>() );
		SceneKit.Set( stats, "nameText", SceneKit.Label( "NameText", t, "" ) );
		SceneKit.Set( stats, "bankText", SceneKit.Label( "BankText", t, "" ) );
		SceneKit.Set( stats, "careerText", SceneKit.Label( "CareerText", t, "" ) );
		SceneKit.Set( stats, "positionText", SceneKit.Label( "PositionText", t, "" ) );
		SceneKit.Set( stats, "salaryText", SceneKit.Label( "SalaryText", t, "" ) );
		SceneKit.Set( stats, "kidsText", SceneKit.Label( "KidsText", t, "" ) );
		SceneKit.Set( stats, "marriedText", SceneKit.Label( "MarriedText", t, "" ) );
		SceneKit.Set( stats, "energyPercent", SceneKit.Label( "EnergyPercent", t, "" ) );
		SceneKit.Set( stats, "happinessPercent", SceneKit.Label( "HappinessPercent", t, "" ) );
		SceneKit.Set( stats, "PositivesPercent", SceneKit.Label( "PositivesPercent", t, "" ) );
		SceneKit.Set( stats, "energySlider", SceneKit.Control<UISlider>( "EnergySlider", t, "" ) );
		SceneKit.Set( stats, "happinessSlider", SceneKit.Control<UISlider>( "HappinessSlider", t, "" ) );
		SceneKit.Set( stats, "PositivesSlider", SceneKit.Control<UISlider>( "PositivesSlider", t, "" ) );
		SceneKit.Set( stats, "leaveNestButton", SceneKit.Control<UIButton>( "LeaveNestButton", t, "Leave the Nest" ) );
		UIButton[] buttons = new UIButton[6];
		SimpleSprite[] images = new SimpleSprite[6];
		for( int i = 0; i < 6; i++ )
		{
			// The buttons are named "0" to "5", and each gets an "Image" child; buttons[i] and
			// images[i] belong to the same button.
			buttons[i] = SceneKit.Control<UIButton>( i.ToString(), t, "" );
			images[i] = SceneKit.Make( "Image", buttons[i].transform, typeof( MeshRenderer ) ).AddComponent<SimpleSprite>();
		}
		SceneKit.Set( stats, "CharacterChangeButtons", buttons );
		SceneKit.Set( stats, "CharacterChangeImages", images );
	}

	// The quest list (QuestPanel, its rows made of the Gui/QuestListItemContainer prefab), opened by the HUD's button
	// beside the count of unfinished quests.
	static void BuildQuestPanel( Transform panelManager, Transform hud )
	{
		// This method takes a Transform, so the UIPanelManager is fetched back from it for
		// ClosablePanel.
		QuestPanel quests = ClosablePanel<QuestPanel>( "QuestPanel", "Quests", panelManager.GetComponent<UIPanelManager>() );
		SceneKit.Set( quests, "_questListItemResourcePath", "Gui/QuestListItemContainer" );
		SceneKit.Set( quests, "_questList", SceneKit.Make( "QuestList", quests.transform ).AddComponent<UIScrollList>() );
		SceneKit.Set( quests, "_descriptionText", SceneKit.Label( "DescriptionText", quests.transform, "" ) );
		SceneKit.Control<UIBtnChangePanel>( "QuestButton", hud.Find( "TopRightPanel" ), "Quests" ).changeTo = "QuestPanel";
	}

	// The store: the departments, each opening a store screen of items (StoreScreen, its list made of the
	// Gui/StoreListItem prefab).
	static void BuildStorePanels( Transform panelManager )
	{
		StorePanel store = SceneKit.Panel<StorePanel>( "StorePanel", panelManager );
		SceneKit.Control<UIBtnChangePanel>( "ClothingButton", store.transform, "Clothing" ).changeTo = "ClothingPanel";
		SceneKit.Control<UIBtnChangePanel>( "GroceriesButton", store.transform, "Groceries" ).changeTo = "GroceriesPanel";
		SceneKit.Control<UIBtnChangePanel>( "HouseholdButton", store.transform, "Household" ).changeTo = "HouseholdPanel";
		StoreButtons( store.transform );

		ClothingPanel clothing = SceneKit.Panel<ClothingPanel>( "ClothingPanel", panelManager );
		foreach( string department in new string[] { "Shirts", "Hairstyles", "Accessories" } )
			SceneKit.Control<UIButton>( department, clothing.transform, department );
		StoreButtons( clothing.transform );

		GroceriesPanel groceries = SceneKit.Panel<GroceriesPanel>( "GroceriesPanel", panelManager );
		foreach( string department in new string[] { "Food", "PetFood", "Vitamins" } )
			SceneKit.Control<UIButton>( department, groceries.transform, department );
		StoreButtons( groceries.transform );

		HouseholdPanel household = SceneKit.Panel<HouseholdPanel>( "HouseholdPanel", panelManager );
		foreach( string department in new string[] { "Electronics", "Appliances", "Furniture", "Outdoor", "Vehicles", "Pets", "Wallpaper" } )
			SceneKit.Control<UIButton>( department, household.transform, department );
		StoreButtons( household.transform );

		// The two screens are built alike and differ only in name.
		BuildStoreScreen( "StoreScreen", panelManager );
		BuildStoreScreen( "StoreScreenClothing", panelManager );
	}

	/// <summary>
	/// Each store panel and both store screens carry these two buttons, named "Edit" and "Redeem".
	/// </summary>
	static void StoreButtons( Transform panel )
	{
		SceneKit.Control<UIButton>( "Edit", panel, "Edit" );
		SceneKit.Control<UIButton>( "Redeem", panel, "Redeem" );
	}

	static void BuildStoreScreen( string name, Transform panelManager )
	{
		StoreScreen screen = SceneKit.Panel<StoreScreen>( name, panelManager );
		Transform t = screen.transform;
		SceneKit.Set( screen, "_storeListItemResourcePath", "Gui/StoreListItem" );
		SceneKit.Set( screen, "_storeLabel", SceneKit.Label( "StoreLabel", t, "" ) );
		SceneKit.Set( screen, "_storeList", SceneKit.Make( "StoreList", t ).AddComponent<UIScrollList>() );
		SceneKit.Set( screen, "_characterSprite", SceneKit.Make( "CharacterSprite", t, typeof( MeshRenderer ) ).AddComponent<SimpleSprite>() );
		SceneKit.Set( screen, "_leftCharacterButton", SceneKit.Control<UIButton>( "LeftCharacterButton", t, "<" ) );
		SceneKit.Set( screen, "_rightCharacterButton", SceneKit.Control<UIButton>( "RightCharacterButton", t, ">" ) );
		UIBtnChangePanel itemLimitButton = SceneKit.Control<UIBtnChangePanel>( "ItemLimitButton", t, "Item Limit" );
		itemLimitButton.changeTo = "ItemLimitIntroPanel";
		SceneKit.Set( screen, "_itemLimitButton", itemLimitButton );
		ItemCount itemCount = SceneKit.Make( "ItemCount", t ).AddComponent<ItemCount>();
		itemCount.Text = "0/" + Settings.MAX_ITEM_COUNT;
		SceneKit.Set( screen, "_itemCount", itemCount );
		SceneKit.Control<UIButton>( "LeftButton", t, "<<" );
		SceneKit.Control<UIButton>( "RightButton", t, ">>" );
		SceneKit.Control<UIButton>( "BackButton", t, "Back" );
		StoreButtons( t );
	}
}
