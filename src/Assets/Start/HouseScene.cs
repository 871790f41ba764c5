using UnityEngine;

// The scene "UIScene": the house, its cameras, the HUD and the house panels, as the scripts look them up.
public static class HouseScene
{
	public static void Build()
	{
		CommonObjects.Build();

		// the house: HouseBuilder builds floors, walls and objects from the house XML under it
		GameObject architecture = SceneKit.Make( "House Architecture", null, typeof( Grid ), typeof( HouseBuilder ) );
		SceneKit.Make( "Items", architecture.transform );

		// the overview camera turns around a pivot in the middle of the house
		GameObject pivot = SceneKit.Make( "Camera2 Pivot", null );
		pivot.transform.position = new Vector3( 2048, 0, 2176 );
		GameObject cameraObject = SceneKit.Make( "Camera2", pivot.transform, typeof( Camera ), typeof( ZoomCamera ), typeof( CameraControl ) );
		cameraObject.tag = "MainCamera";
		cameraObject.transform.localPosition = new Vector3( 0, 1400, -1400 );
		cameraObject.transform.localRotation = Quaternion.Euler( 45, 0, 0 );
		SceneKit.Set( cameraObject.GetComponent<CameraControl>(), "cameraPivot", pivot.transform );
		Camera cam2 = cameraObject.GetComponent<Camera>();

		HouseGame houseGame = SceneKit.Make( "HouseGame", null ).AddComponent<HouseGame>();
		houseGame.cam2 = cam2;
		houseGame.cam2Zoom = cameraObject.GetComponent<ZoomCamera>();
		houseGame.marker = SceneKit.Make( "Marker", null, typeof( MeshRenderer ) );
		houseGame.marker.SetActive( false );

		SceneKit.Make( "PlayerSpawn", null ).transform.position = new Vector3( 2048, 0, 2176 );

		// renders the store copy of the current character for the portraits; away from the house
		GameObject headCamera = SceneKit.Make( "HeadCamera", null, typeof( Camera ) );
		headCamera.transform.position = new Vector3( -1000, 44, -60 );

		SceneKit.Make( "OopsStartDebug", null ).AddComponent<DetectLeaks>().enabled = false;

		UIPanelManager panelManager = SceneKit.Make( "PanelManager", null ).AddComponent<UIPanelManager>();
		PopupPanel popupPanel = BuildPopupPanel( panelManager.transform );
		UIPanel disasterPopupPanel = BuildDisasterPopupPanel( panelManager.transform );
		BuildSettingsPanel( panelManager.transform );
		BuildStatsPanel( panelManager.transform );
		BuildStorePanels( panelManager.transform );
		// opened by the fridge and the newspaper (CharacterControls); no script of their own
		ClosablePanel<UIPanel>( "OpenFridgePanel", "Fridge", panelManager );
		ClosablePanel<UIPanel>( "NewspaperPanel", "Newspaper", panelManager );
		ClosablePanel<UIPanel>( "TestGifts", "Gifts", panelManager ); // the debug panel's; no script of its own
		BuildDebugPanel( panelManager );
		foreach( string career in new[] { "Finance", "Jewelry", "Writing" } )
			Minigame<ShiftMinigame>( career, panelManager.transform );

		EZGUIController ezgui = SceneKit.Make( "EZGUIController", null ).AddComponent<EZGUIController>();
		HUDController hud = BuildHud( ezgui, houseGame );
		BuildQuestPanel( panelManager.transform, hud.transform );
		ezgui.topBarPanel = hud.transform.Find( "TopBarPanel" ).GetComponent<UIPanel>();
		ezgui.topRightPanel = hud.transform.Find( "TopRightPanel" ).GetComponent<UIPanel>();
		ezgui.disasterPopupPanel = disasterPopupPanel;
		ezgui.panelManager = panelManager;
		ezgui.houseGame = houseGame;
		ezgui.hudCharacter = hud.transform.Find( "TopBarPanel/TopBarBack/Character" ).GetComponent<SimpleSprite>();
		ezgui.cam2 = cam2;
		SceneKit.Set( ezgui, "_popupPanel", popupPanel );
		ConsoleHooks( ezgui );

		SceneKit.Make( "UIManager", null, typeof( UIManager ) );

		// the family's models come in once the scene is up, before the house is built around them
		SceneKit.Make( "Family", null, typeof( FamilySpawner ) );
	}

	// The controller's debug hook on the in-game console: "TriggerIceCreamTruck" brings the truck at once.
	static void ConsoleHooks( EZGUIController ezgui )
	{
		DebugConsole.RegisterCommand( "TriggerIceCreamTruck", args => { ezgui.TriggerIceCreamTruck(); return "ice cream truck"; } );
	}

	// Puts the household's members in the house when the scene starts.
	public class FamilySpawner : MonoBehaviour
	{
		void Awake()
		{
			Household houseHold = GameObject.Find( "Data Model/GlobalDataModel" ).GetComponent<GlobalDataModel>().houseHold;
			houseHold.Player.AddToScene();
			if( houseHold.Spouse != null )
				houseHold.Spouse.AddToScene();
			foreach( Character kid in houseHold.Kids )
				kid.AddToScene();
		}
	}

	// "House GUI/EZGui Camera/Screen Placement/HUD": the top bar, money, tool bar, camera buttons and the way home.
	static HUDController BuildHud( EZGUIController ezgui, HouseGame houseGame )
	{
		GameObject gui = SceneKit.Make( "House GUI", null );
		gui.transform.position = new Vector3( 0, -5000, 0 );
		GameObject guiCameraObject = SceneKit.Make( "EZGui Camera", gui.transform, typeof( Camera ) );
		guiCameraObject.GetComponent<Camera>().orthographic = true;
		GameObject placement = SceneKit.Make( "Screen Placement", guiCameraObject.transform );
		HUDController hud = SceneKit.Make( "HUD", placement.transform ).AddComponent<HUDController>();
		Transform hudTransform = hud.transform;

		UIPanel topBar = SceneKit.Make( "TopBarPanel", hudTransform ).AddComponent<UIPanel>();
		GameObject topBarBack = SceneKit.Make( "TopBarBack", topBar.transform );
		SceneKit.Label( "CharacterNameText", topBarBack.transform, "" );
		SceneKit.Control<UISlider>( "HappinessSlider", topBarBack.transform, "" );
		SceneKit.Make( "Character", topBarBack.transform, typeof( MeshRenderer ) ).AddComponent<SimpleSprite>();
		SceneKit.Control<UIBtnChangePanel>( "StatsButton", topBarBack.transform, "Stats" ).changeTo = "StatsPanel";
		Invoker( SceneKit.Control<UIButton>( "LeftCharacterButton", topBarBack.transform, "<" ), ezgui, "ChangeCharacterLeft" );
		Invoker( SceneKit.Control<UIButton>( "RightCharacterButton", topBarBack.transform, ">" ), ezgui, "ChangeCharacterRight" );

		UIPanel topRight = SceneKit.Make( "TopRightPanel", hudTransform ).AddComponent<UIPanel>();
		SceneKit.Label( "MoneyText", topRight.transform, "" );
		ItemCount itemCount = SceneKit.Make( "ItemCount", topRight.transform ).AddComponent<ItemCount>();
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

		UIPanel rotatePanel = SceneKit.Make( "RotatePanel", hudTransform ).AddComponent<UIPanel>();
		Invoker( SceneKit.Control<UIButton>( "RotateLeftButton", rotatePanel.transform, "Rotate Left" ), ezgui, "RotateLeft" );
		Invoker( SceneKit.Control<UIButton>( "RotateRightButton", rotatePanel.transform, "Rotate Right" ), ezgui, "RotateRight" );
		Invoker( SceneKit.Control<UIButton>( "CharacterCameraButton", rotatePanel.transform, "Character View" ), ezgui, "SwitchToCharacterCamera" );
		Invoker( SceneKit.Control<UIButton>( "HouseCameraButton", rotatePanel.transform, "House View" ), houseGame, "SwitchToCam2" );

		UIButton goHomeButton = SceneKit.Control<UIButton>( "GoHomeButton", hudTransform, "Go Home" );
		goHomeButton.gameObject.AddComponent<EZScreenPlacement>();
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
		T game = SceneKit.Make( "Minigame" + career, panel ).AddComponent<T>();
		Invoker( SceneKit.Control<UIButton>( "NoThanksButton", game.transform, "No Thanks" ), game, "NoThanksButtonPressed" );
		return game;
	}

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
		QuestPanel quests = SceneKit.Panel<QuestPanel>( "QuestPanel", panelManager );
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

		StoreScreen( "StoreScreen", panelManager );
		StoreScreen( "StoreScreenClothing", panelManager );
	}

	static void StoreButtons( Transform panel )
	{
		SceneKit.Control<UIButton>( "Edit", panel, "Edit" );
		SceneKit.Control<UIButton>( "Redeem", panel, "Redeem" );
	}

	static void StoreScreen( string name, Transform panelManager )
	{
		StoreScreen screen = SceneKit.Panel<StoreScreen>( name, panelManager );
		Transform t = screen.transform;
		SceneKit.Set( screen, "_storeListItemResourcePath", "Gui/StoreListItem" );
		SceneKit.Set( screen, "_storeLabel", SceneKit.Label( "StoreLabel", t, "" ) );
		SceneKit.Set( screen, "_storeList", SceneKit.Make( "StoreList", t ).AddComponent<UIScrollList>() );
		SceneKit.Set( screen, "_characterSprite", SceneKit.Make( "CharacterSprite", t, typeof( MeshRenderer ) ).AddComponent<SimpleSprite>() );
		SceneKit.Set( screen, "_leftCharacterButton", SceneKit.Control<UIButton>( "LeftCharacterButton", t, "<" ) );
		SceneKit.Set( screen, "_rightCharacterButton", SceneKit.Control<UIButton>( "RightCharacterButton", t, ">" ) );
		SceneKit.Set( screen, "_itemLimitButton", SceneKit.Control<UIButton>( "ItemLimitButton", t, "" ) );
		ItemCount itemCount = SceneKit.Make( "ItemCount", t ).AddComponent<ItemCount>();
		itemCount.Text = "0/" + Settings.MAX_ITEM_COUNT;
		SceneKit.Set( screen, "_itemCount", itemCount );
		SceneKit.Control<UIButton>( "LeftButton", t, "<<" );
		SceneKit.Control<UIButton>( "RightButton", t, ">>" );
		SceneKit.Control<UIButton>( "BackButton", t, "Back" );
		StoreButtons( t );
	}
}
