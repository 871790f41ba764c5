using System.Collections.Generic;
using UnityEngine;

// The prefabs the code loads by path as a GameObject: each built with the children and components the scripts
// look for. Null = none here (the engine gives a blank placeholder: clothing and other art).
public static class Prefabs
{
	// The animations CharacterControls plays.
	static readonly string[] CHARACTER_ANIMATIONS = { "idle", "walk", "work", "sit", "rake", "dance", "sweep", "gardening", "talk", "swim", "exercise", "eat", "sleep", "play", "jump", "shower", "detect", "detectidle" };

	/// <summary>
	/// Only exact, case-sensitive names match the switch. The prefixes are tried after it, and any
	/// other path returns null.
	/// </summary>
	public static GameObject Build( string path )
	{
		switch( path )
		{
			case "MaleModel":
			case "FemaleModel":
			case "BoyModel":
			case "GirlModel":
				return CharacterModel( path );
			case "StoreMaleModel":
			case "StoreFemaleModel":
			case "StoreBoyModel":
			case "StoreGirlModel":
				// A store model gets StoreCharacter only: it has no movement, animation or camera.
				return SceneKit.Make( path, null, typeof( StoreCharacter ) );
			case "DogModel":
			case "CatModel":
				return PetModel( path );
			case "WallCube":
				return WallCube();
			case "Gui/StoreListItem":
				return StoreListItem();
			case "Gui/QuestListItemContainer":
				return QuestRow();
			case "Gui/ChildItem":
				return ChildRow();
			case "Gui/Minigames/RackItem":
				return Garment( typeof( RackItem ) );
			case "Gui/Minigames/ModelItem":
				return Garment( typeof( ModelItem ) );
			case "Gui/Minigames/pipeStraight":
			case "Gui/Minigames/pipeElbow":
				// "Gui/Minigames/pipeElbow" builds a tile named "pipeElbow".
				return PipeTile( path.Substring( "Gui/Minigames/".Length ) );
			case "Gui/Social/FBFriendBox":
				return FriendBox();
			case "Gui/Social/SendGiftPanel":
				return SendGiftPanel();
			case "Minigames/HiddenObjectGame":
				return HiddenObjectGame();
			case "Minigames/DrivingGame":
				return DrivingGame();
			case "Gui/MetalDetectorUI":
				return MetalDetectorMeter();
			case "HiddenObjectPrefab":
				// This one is on the GUI layer, unlike the "HiddenObjectGame/HiddenObjectPrefab_"
				// things below.
				return GuiThing( "HiddenObjectPrefab", null, typeof( HiddenThing ) );
			case "Minigames/AtticGame":
				return AtticGame();
			case "Minigames/AppraisalGame":
				return AppraisalGame();
			case "Gui/snow":
			case "Gui/rain":
				// the weather falling over the house (WeatherManager), its particles paused during a minigame
				return SceneKit.Make( path.Substring( "Gui/".Length ), null, typeof( ParticleSystem ), typeof( MeshRenderer ) );
		}
		// "GameItems/AFItem_PetBowl" builds the item "AFItem_PetBowl".
		if( path.StartsWith( "GameItems/" ) )
			return GameItem( path.Substring( "GameItems/".Length ) );
		if( path.StartsWith( "HiddenObjectGame/HiddenObjectPrefab_" ) ) // a thing to find in that room's game: a blank picture a tap hits
			return SceneKit.Make( path.Substring( "HiddenObjectGame/".Length ), null, typeof( MeshRenderer ), typeof( PackedSprite ), typeof( BoxCollider ), typeof( HiddenThing ) );
		if( path.StartsWith( "Clothing/" ) ) // a piece the model wears, hidden while the metal detector is carried
			return SceneKit.Make( path.Substring( "Clothing/".Length ), null, typeof( SkinnedMeshRenderer ) );
		if( path.StartsWith( "StoreImagePrefabs/" ) )
			return SceneKit.Make( path.Substring( "StoreImagePrefabs/".Length ), null, typeof( MeshRenderer ), typeof( PackedSprite ) );
		return null;
	}

	// A family member: CharacterControls and AFCharacter on the root, the animated body, the action progress bar,
	// the floating text, the need bubble and the character's own camera on a pivot.
	static GameObject CharacterModel( string name )
	{
		GameObject root = SceneKit.Make( name, null, typeof( Rigidbody ), typeof( NavigationAgentComponent ), typeof( PathAgentComponent ), typeof( AFCharacter ), typeof( CharacterControls ) );
		root.GetComponent<NavigationAgentComponent>().speed = 4 * Grid.CELL_SIZE; // four cells a second

		GameObject body = SceneKit.Make( "All_Animations_Test", root.transform, typeof( Animation ) );
		Animation animation = body.GetComponent<Animation>();
		foreach( string state in CHARACTER_ANIMATIONS )
			animation.AddClip( new AnimationClip(), state );
		// The held props start hidden.
		SceneKit.Make( "handle", body.transform, typeof( MeshRenderer ) ).GetComponent<MeshRenderer>().enabled = false;
		SceneKit.Make( "Broom", body.transform, typeof( MeshRenderer ) ).GetComponent<MeshRenderer>().enabled = false;
		SceneKit.Make( "metal_detector", body.transform, typeof( MeshRenderer ) ).GetComponent<MeshRenderer>().enabled = false;

		SceneKit.Make( "ProgressBar", root.transform, typeof( UIProgressBar ) );
		SceneKit.FloatingText( "FloatingTextController", root.transform );

		// The bubble floats 80 units over a character and 50 over a pet.
		NeedBubble( root.transform, 80 );

		GameObject pivot = SceneKit.Make( "CameraPivot", root.transform );
		GameObject cameraObject = SceneKit.Make( "Camera", pivot.transform, typeof( Camera ), typeof( ZoomCamera ) );
		// Camera.main returns a camera with this tag.
		cameraObject.tag = "MainCamera";
		// The camera is 400 up and 400 back from the pivot. With a 45° pitch, its view runs
		// straight through the pivot (tan 45° = 400 / 400).
		cameraObject.transform.localPosition = new Vector3( 0, 400, -400 );
		cameraObject.transform.localRotation = Quaternion.Euler( 45, 0, 0 );

		CharacterControls controls = root.GetComponent<CharacterControls>();
		// The name given must be that member's name in CharacterControls.
		SceneKit.Set( controls, "cameraObject", cameraObject );
		SceneKit.Set( controls, "cameraPivot", pivot.transform );
		return root;
	}

	// The bubble over a character's or a pet's head that shows its most pressing need.
	static void NeedBubble( Transform root, float height )
	{
		GameObject bubble = SceneKit.Make( "NeedIcon", root, typeof( MeshRenderer ) );
		bubble.transform.localPosition = new Vector3( 0, height, 0 );
		MeshRenderer bubbleRenderer = bubble.GetComponent<MeshRenderer>();
		// Each bubble gets a new material, so a change to one touches no other bubble.
		bubbleRenderer.material = new Material( (Shader)null );
		bubble.AddComponent<NeedIcon>().bubbleRenderer = bubbleRenderer;
	}

	// A dog or a cat: it walks about the yard, goes to its bowl when hungry and fed, eats and sleeps (Pet).
	static GameObject PetModel( string name )
	{
		GameObject root = SceneKit.Make( name, null, typeof( Rigidbody ), typeof( NavigationAgentComponent ), typeof( PathAgentComponent ), typeof( SteeringAgentComponent ), typeof( Animation ) );
		// A pet moves two cells a second, half a character's speed.
		root.GetComponent<NavigationAgentComponent>().speed = 2 * Grid.CELL_SIZE;
		foreach( string state in new[] { "walk", "sit", "eat", "sleep" } )
			root.GetComponent<Animation>().AddClip( new AnimationClip(), state );
		NeedBubble( root.transform, 50 );
		root.AddComponent<Pet>();
		return root;
	}

	// The wall block HouseBuilder scales and dresses face by face: one material a face.
	static GameObject WallCube()
	{
		GameObject wall = SceneKit.Make( "WallCube", null, typeof( MeshRenderer ), typeof( BoxCollider ) );
		Material[] materials = new Material[6];
		for( int i = 0; i < materials.Length; i++ )
			materials[i] = new Material( (Shader)null );
		wall.GetComponent<MeshRenderer>().materials = materials;
		return wall;
	}

	// The places where a family member stands, sits or lies to use an item (CharacterControls.GetAttachPoint).
	static readonly string[] ATTACH_POINTS = { "AttachPoint_MALE", "AttachPoint_FEMALE", "AttachPoint_BOY", "AttachPoint_GIRL" };

	// A house object: a blank model one grid cell large that a tap hits.
	static GameObject GameItem( string definition )
	{
		GameObject item = SceneKit.Make( definition, null, typeof( MeshRenderer ), typeof( BoxCollider ) );
		CellBox( item );
		AttachPoints( item.transform, "" );
		// Only these four definitions get more than the box and the attach points.
		if( definition == "AFItem_DiningTable" )
			DiningTable( item );
		else if( definition == "AFItem_Outdoor_Newspaper" )
			item.AddComponent<Newspaper>();
		else if( definition == "AFItem_PetBowl" )
		{
			// the food put out (PetController.ShowFood) and where each pet eats (Pet.EatAtBowl)
			SceneKit.Make( "Food", item.transform ).SetActive( false );
			SceneKit.Make( "AttachPoint_DOG", item.transform );
			SceneKit.Make( "AttachPoint_CAT", item.transform );
		}
		else if( definition == "AFItem_Outdoor_Garden_FourPlot" )
			GardenFarm( item );
		return item;
	}

	// A garden of four plots (GardenFarm), named by their place, that a tap reaches over the flat bed; each plot has a
	// model for every stage of every plant, of which GardenPlot shows the dirt and the one named for its stage.
	static void GardenFarm( GameObject garden )
	{
		BoxCollider bed = garden.GetComponent<BoxCollider>();
		// The bed covers the whole two-by-two patch less a unit at each edge. It is 4 tall and
		// centred at 2, so its bottom is on the ground.
		bed.size = new Vector3( 2 * Grid.CELL_SIZE - 2, 4, 2 * Grid.CELL_SIZE - 2 );
		bed.center = new Vector3( 0, 2, 0 );
		GardenFarm farm = garden.AddComponent<GardenFarm>();
		for( int i = 0; i < 4; i++ )
		{
			// The plots are named "0" to "3".
			GameObject plotObject = SceneKit.Make( i.ToString(), garden.transform, typeof( BoxCollider ) );
			// Integer division keeps i / 2 at 0 or 1 before the float subtraction, so the plots
			// sit half a cell off centre: 0 at (-½, -½), 1 at (+½, -½), 2 at (-½, +½) and 3 at
			// (+½, +½) cells. As a float division, plot 1 would land at z 0 and plot 3 a full cell
			// out.
			plotObject.transform.localPosition = new Vector3( ( i % 2 - 0.5f ) * Grid.CELL_SIZE, 0, ( i / 2 - 0.5f ) * Grid.CELL_SIZE );
			BoxCollider box = plotObject.GetComponent<BoxCollider>();
			box.size = new Vector3( Grid.CELL_SIZE - 2, 8, Grid.CELL_SIZE - 2 );
			// The plot boxes span heights 4 to 12 and the bed's box spans 0 to 4, so a ray coming
			// down meets a plot before it reaches the bed.
			box.center = new Vector3( 0, 8, 0 );
			GardenPlot plot = plotObject.AddComponent<GardenPlot>();
			SceneKit.Set( plot, "_farm", farm );
			farm.plots.Add( plot );
			List<string> stages = new List<string> { "garden:garden", "garden:sprout", "garden:withered1", "garden:withered2" };
			// The loop starts at 1, so allTypes[0] gets no growing or full model here. Each
			// remaining type adds two models to the four shared stages.
			for( int type = 1; type < PlantSeedType.allTypes.Length; type++ )
			{
				stages.Add( ePlantStage.getNameByType( ePlantStage.growing, PlantSeedType.allTypes[type].name ) );
				stages.Add( ePlantStage.getNameByType( ePlantStage.full, PlantSeedType.allTypes[type].name ) );
			}
			foreach( string stage in stages )
				SceneKit.Make( stage, plotObject.transform, typeof( MeshRenderer ) ).GetComponent<MeshRenderer>().enabled = stage == "garden:garden";
		}
	}

	static void CellBox( GameObject go )
	{
		BoxCollider box = go.GetComponent<BoxCollider>();
		// The box is a unit short of the cell's edge on each side and centred half a cell up, so
		// it spans the ground up to one cell high.
		box.size = new Vector3( Grid.CELL_SIZE - 2, Grid.CELL_SIZE, Grid.CELL_SIZE - 2 );
		box.center = new Vector3( 0, Grid.HALF_CELL_SIZE, 0 );
	}

	static void AttachPoints( Transform item, string suffix )
	{
		foreach( string point in ATTACH_POINTS )
			SceneKit.Make( point + suffix, item );
	}

	// The table's place settings that cooking lays ("Food"), and a chair on each side with its own setting, where
	// the family sits, or eats when its setting is laid.
	static void DiningTable( GameObject table )
	{
		table.AddComponent<DiningTable>();
		Transform food = SceneKit.Make( "Food", table.transform ).transform;
		// The chairs go one cell out on each side, in the order +x, -x, +z, -z. Chair i and
		// Setting i share a number.
		Vector3[] sides = { new Vector3( Grid.CELL_SIZE, 0, 0 ), new Vector3( -Grid.CELL_SIZE, 0, 0 ), new Vector3( 0, 0, Grid.CELL_SIZE ), new Vector3( 0, 0, -Grid.CELL_SIZE ) };
		for( int i = 0; i < sides.Length; i++ )
		{
			// The settings sit under "Food" and start hidden. Each chair holds the one with its
			// number.
			GameObject setting = SceneKit.Make( "Setting" + ( i + 1 ), food );
			setting.SetActive( false );
			GameObject chair = SceneKit.Make( "Chair" + ( i + 1 ), table.transform, typeof( BoxCollider ) );
			CellBox( chair );
			chair.AddComponent<DiningChair>().foodDish = setting;
			AttachPoints( chair.transform, "" );
			// The eating points are the same four names with "_EAT" after them, as
			// "AttachPoint_MALE_EAT".
			AttachPoints( chair.transform, "_EAT" );
			chair.transform.localPosition = sides[i]; // with its attach points
		}
	}

	// A row of a store screen: the item's picture, name and price, and buy / owned buttons.
	static GameObject StoreListItem()
	{
		GameObject row = SceneKit.Make( "StoreListItem", null, typeof( UIListItemContainer ), typeof( StoreListItem ) );
		SceneKit.Control<UIRadioBtn>( "ItemBack", row.transform, "" );
		SceneKit.Control<UIButton>( "PurchaseButton", row.transform, "Buy" );
		SceneKit.Control<UIButton>( "OwnedButton", row.transform, "Owned" );
		SceneKit.Make( "no", row.transform );
		SceneKit.Label( "name", row.transform, "" );
		SceneKit.Label( "price", row.transform, "" );
		SceneKit.Make( "picture", row.transform );
		return row;
	}

	// A friend's box in the friends panel: rank, name, prosperity, happiness and net worth, the picture, and the select,
	// send gift, visit and propose buttons.
	static GameObject FriendBox()
	{
		FBFriendBox box = SceneKit.Make( "FBFriendBox", null ).AddComponent<FBFriendBox>();
		Transform t = box.transform;
		SceneKit.Set( box, "_selectFriendButton", SceneKit.Control<UIButton>( "SelectFriendButton", t, "Select" ) );
		SceneKit.Set( box, "_sendGiftButton", SceneKit.Control<UIButton>( "SendGiftButton", t, "Send Gift" ) );
		SceneKit.Set( box, "_visitFriendButton", SceneKit.Control<UIButton>( "VisitFriendButton", t, "Visit" ) );
		SceneKit.Set( box, "_brideGroomButton", SceneKit.Control<UIButton>( "BrideGroomButton", t, "Propose" ) );
		foreach( string label in new[] { "RankText", "NameText", "ProsperityValue", "HappinessValue", "NetWorthValue" } )
			SceneKit.Set( box, "_" + char.ToLower( label[0] ) + label.Substring( 1 ), SceneKit.Label( label, t, "" ) );
		GameObject picture = SceneKit.Make( "Picture", t, typeof( MeshRenderer ) );
		picture.GetComponent<MeshRenderer>().material = new Material( (Shader)null );
		SceneKit.Set( box, "_picture", picture.AddComponent<SimpleSprite>() );
		return box.gameObject;
	}

	// The gift picker a friend's box opens beside the panels: four gifts (rows of a name, price, picture and send
	// button), the chosen one's name and description, and Done.
	static GameObject SendGiftPanel()
	{
		GameObject go = SceneKit.Make( "SendGiftPanel", null );
		// The panel is made inactive before its script is added. Unity then holds back the
		// script's Awake and OnEnable until the panel is shown, by which time every field below is
		// set.
		go.SetActive( false );
		SendGiftPanel panel = go.AddComponent<SendGiftPanel>();
		SceneKit.Set( panel, "_giftList", SceneKit.Make( "GiftList", go.transform ).AddComponent<AFUIScrollList>() );
		SceneKit.Set( panel, "_giftListItemPrefab", EngineLoop.BuildAsset( GiftRow ) );
		SceneKit.Set( panel, "_giftName", SceneKit.Label( "GiftNameText", go.transform, "" ) );
		SceneKit.Set( panel, "_giftDescription", SceneKit.Label( "GiftDescriptionText", go.transform, "" ) );
		SceneKit.Control<UIButton>( "DoneButton", go.transform, "Done" );
		return go;
	}

	static GameObject GiftRow()
	{
		SendGiftListItem row = SceneKit.Make( "SendGiftListItem", null ).AddComponent<SendGiftListItem>();
		SceneKit.Set( row, "_giftNameText", SceneKit.Label( "NameText", row.transform, "" ) );
		SceneKit.Set( row, "_giftPriceText", SceneKit.Label( "PriceText", row.transform, "" ) );
		SceneKit.Set( row, "_sendGiftButton", SceneKit.Control<UIButton>( "SendGiftButton", row.transform, "Send" ) );
		SceneKit.Set( row, "_picturePlaceHolder", SceneKit.Make( "Picture", row.transform ).transform );
		return row.gameObject;
	}

	// The metal detector's meter under the tool bar: four bars, as many shown as the treasure is near (MetalDetectorUI).
	static GameObject MetalDetectorMeter()
	{
		GameObject meter = SceneKit.Make( "MetalDetectorUI", null );
		GameObject[] bars = new GameObject[4];
		for( int i = 0; i < bars.Length; i++ )
			bars[i] = SceneKit.Label( "Bar" + ( i + 1 ), meter.transform, "|" ).gameObject;
		meter.AddComponent<MetalDetectorUI>().bars = bars;
		return meter;
	}

	// A row of the quest list: the quest's name and its checkbox, over a background that shows the selection.
	static GameObject QuestRow()
	{
		GameObject row = SceneKit.Make( "QuestListItemContainer", null );
		QuestListItemContainer container = row.AddComponent<QuestListItemContainer>();
		AFUIStateToggleBtn checkbox = SceneKit.Control<AFUIStateToggleBtn>( "Checkbox", row.transform, "" );
		// State 0 is unchecked and state 1 is checked.
		checkbox.states = new string[] { "Unchecked", "Checked" };
		SceneKit.Set( container, "_background", SceneKit.Control<UIRadioBtn>( "Background", row.transform, "" ) );
		SceneKit.Set( container, "_checkbox", checkbox );
		SceneKit.Set( container, "_goalText", SceneKit.Label( "GoalText", row.transform, "" ) );
		return row;
	}

	// A former kid in the family tree (ChildItem): the heads and hair it may show, the college and work icons, its
	// name and what became of it.
	static GameObject ChildRow()
	{
		GameObject row = SceneKit.Make( "ChildItem", null, typeof( UIListItemContainer ) );
		ChildItem item = row.AddComponent<ChildItem>();
		foreach( string part in new string[] { "femaleHead1", "femaleHead2", "maleHead1", "maleHead2", "femaleHair1", "femaleHair2", "maleHair1", "maleHair2", "collegeIcon", "workIcon" } )
			SceneKit.Set( item, part, SceneKit.Make( part, row.transform, typeof( MeshRenderer ) ) );
		SceneKit.Set( item, "nameText", SceneKit.Label( "NameText", row.transform, "" ) );
		SceneKit.Set( item, "messageText", SceneKit.Label( "Text", row.transform, "" ) );
		return row;
	}

	// A garment of the fashion show, on the rack (RackItem) or on the model (ModelItem): a blank picture whose states
	// are the garments of the clothing list, each named by its id.
	static GameObject Garment( System.Type type )
	{
		UIStateToggleBtn garment = (UIStateToggleBtn)SceneKit.Make( type.Name, null, type ).GetComponent( type );
		// The clothing file is read again for each garment built. If the asset is missing, "as"
		// gives null and .text throws.
		XMLNode clothing = new XMLReader().read( ( Resources.Load( "xml/minigames/clothing", typeof( TextAsset ) ) as TextAsset ).text );
		List<string> ids = new List<string>();
		foreach( XMLNode item in new XPath().parse( clothing, "Item" ) )
			ids.Add( item.attributes["id"] );
		// State i is the i-th Item in the file, in file order.
		garment.states = ids.ToArray();
		return garment.gameObject;
	}

	// A tile of the circuit game (ComputingMinigame): lit while the current reaches it, turned a quarter by a tap; 50
	// units a side, so seven to a row span the board from its left edge at -174.
	static GameObject PipeTile( string name )
	{
		PipeTile tile = SceneKit.Control<PipeTile>( name, null, "" );
		tile.states = new string[] { "Dark", "Lit" };
		// Seven tiles take up 350 units, from -174 to 176.
		tile.width = tile.height = 50;
		return tile.gameObject;
	}

	// A picture on the GUI layer that a tap through the GUI camera hits (its size set by the game).
	static GameObject GuiThing( string name, Transform parent, params System.Type[] components )
	{
		GameObject thing = SceneKit.Make( name, parent, typeof( PackedSprite ), typeof( BoxCollider ) );
		// NameToLayer gives -1 when no layer is named "GUI".
		thing.layer = LayerMask.NameToLayer( "GUI" );
		foreach( System.Type type in components )
			thing.AddComponent( type );
		return thing;
	}

	// The attic game on "AtticGame" (AtticGameController): its picture and bars, the parent of the fifty items
	// (HiddenObjectPrefab, placed from the game's own placements), and a bar of pause, mute, hint, speed, score and
	// time, the ten names to find, the countdown and the floating scores; its panels under a panel manager of its own.
	static GameObject AtticGame()
	{
		GameObject root = SceneKit.Make( "AtticGame", null );
		AtticGameController game = SceneKit.Make( "AtticGame", root.transform ).AddComponent<AtticGameController>();
		SceneKit.Set( game, "_gameBackground", SceneKit.Make( "Background", game.transform ).AddComponent<PackedSprite>() );
		SceneKit.Set( game, "hiddenObjectParent", SceneKit.Make( "HiddenObjects", game.transform ).transform );
		Transform bar = GameBar( game, game.transform );
		SceneKit.Set( game, "_lowerBar", SceneKit.Make( "LowerBar", bar ).AddComponent<PackedSprite>() );
		// Find looks up the child by name, so this must keep the name GameBar gives it. Under
		// another name it returns null.
		Transform contents = bar.Find( "TopBarContents" );
		SceneKit.Set( game, "_speedBar", SceneKit.Control<UISlider>( "SpeedBar", contents, "" ) );
		SceneKit.Set( game, "_hintButton", SceneKit.Control<UIButton>( "HintButton", contents, "Hint" ) );
		SceneKit.Set( game, "_timeText", SceneKit.Label( "TimeText", contents, "" ) );
		NamesToFind( game, bar );

		Transform panels = SceneKit.Make( "PanelManager", root.transform, typeof( UIPanelManager ) ).transform;
		GamePanel<AtticInstructionsPanel>( "AtticInstructionsPanel", panels, "PlayNow", "Quit" );
		GamePanel<AtticPausePanel>( "PauseAtticPanel", panels, "Resume", "Quit" );
		SuccessPanel( GamePanel<AtticSuccessPanel>( "AtticSuccessPanel", panels, "PlayAgain", "Quit", "Share" ) );
		return root;
	}

	// The vault of the appraisal game on "AppraisalGame" (AppraisalGameController): ten shelves, the ten attic finds
	// (VaultThing) beside them, a check or arrow a shelf, the parent of the intro, and a bar of pause, mute, score,
	// guesses, Submit, Skip and Learn, the countdown and the floating scores; its panels under a panel manager of its own.
	static GameObject AppraisalGame()
	{
		GameObject root = SceneKit.Make( "AppraisalGame", null );
		AppraisalGameController game = SceneKit.Make( "AppraisalGame", root.transform ).AddComponent<AppraisalGameController>();
		Transform vault = game.transform;
		vault.position = new Vector3( 0, 0, 100 ); // in front of the GUI camera
		SceneKit.Set( game, "_gameBackground", SceneKit.Make( "Background", vault ).AddComponent<PackedSprite>() );
		SceneKit.Set( game, "introAnimParent", SceneKit.Make( "IntroAnim", vault ).transform );
		List<GameObject> boxes = new List<GameObject>();
		List<GameObject> items = new List<GameObject>();
		List<GameObject> checks = new List<GameObject>();
		for( int i = 0; i < 10; i++ )
		{
			boxes.Add( GuiThing( "Shelf" + i, vault ) );
			items.Add( GuiThing( "Item" + i, vault, typeof( VaultThing ) ) );
			// All ten items start at the same spot.
			items[i].transform.localPosition = new Vector3( 0, 0, -10 ); // before the shelves
			checks.Add( SceneKit.Make( "Check" + i, vault ).AddComponent<PackedSprite>().gameObject );
		}
		// The shelves, the items and the checks are lists in step: index i of each belongs to the
		// same shelf.
		SceneKit.Set( game, "_allBoxes", boxes );
		SceneKit.Set( game, "_allItems", items );
		SceneKit.Set( game, "_allChecks", checks );
		Transform bar = GameBar( game, vault );
		// This has the same name dependency on GameBar's "TopBarContents".
		Transform contents = bar.Find( "TopBarContents" );
		SceneKit.Set( game, "_guessesText", SceneKit.Label( "GuessesText", contents, "" ) );
		SceneKit.Set( game, "_submitButton", SceneKit.Control<UIButton>( "SubmitButton", bar, "Submit" ) );
		SceneKit.Set( game, "_skipButton", SceneKit.Control<UIButton>( "SkipButton", bar, "Skip" ) );
		SceneKit.Set( game, "_learnButton", SceneKit.Control<UIButton>( "LearnButton", bar, "Learn" ) );

		Transform panels = SceneKit.Make( "PanelManager", root.transform, typeof( UIPanelManager ) ).transform;
		GamePanel<AppraisalInstructionsPanel>( "AppraisalInstructionsPanel", panels, "PlayNow", "Quit" );
		GamePanel<AppraisalPausePanel>( "PauseAppraisalPanel", panels, "Resume", "Quit" );
		AppraisalSuccessPanel success = GamePanel<AppraisalSuccessPanel>( "AppraisalSuccessPanel", panels, "PlayAgain", "Quit", "Share" );
		SuccessPanel( success );
		List<SpriteText> prices = new List<SpriteText>();
		for( int i = 0; i < 10; i++ )
			prices.Add( SceneKit.Label( "Price" + i, success.transform, "" ) );
		SceneKit.Set( success, "_prices", prices );
		return root;
	}

	// The bar over a game (a panel, so its texts show): its picture, the top bar's contents (pause, mute on and off,
	// score), the countdown and the red and green floating scores.
	static Transform GameBar( MonoBehaviour game, Transform parent )
	{
		Transform bar = SceneKit.Make( "GameBar", parent, typeof( UIPanel ) ).transform;
		SceneKit.Set( game, "_topBar", SceneKit.Make( "TopBar", bar ).AddComponent<PackedSprite>() );
		Transform contents = SceneKit.Make( "TopBarContents", bar ).transform;
		SceneKit.Set( game, "topBarContents", contents );
		SceneKit.Set( game, "_pauseButton", SceneKit.Control<UIButton>( "PauseButton", contents, "Pause" ) );
		SceneKit.Set( game, "_muteOnButton", SceneKit.Control<UIButton>( "MuteOnButton", contents, "Sound On" ) );
		SceneKit.Set( game, "_muteOffButton", SceneKit.Control<UIButton>( "MuteOffButton", contents, "Sound Off" ) );
		SceneKit.Set( game, "_scoreText", SceneKit.Label( "ScoreText", contents, "" ) );
		SceneKit.Set( game, "_countdownText", SceneKit.Label( "CountdownText", bar, "" ) );
		FloatingScores( game, bar );
		return bar;
	}

	// The ten names of the things a game wants found.
	static void NamesToFind( MonoBehaviour game, Transform parent )
	{
		List<SpriteText> names = new List<SpriteText>();
		// The names count from 1 ("Name1" to "Name10"), while the vault pictures count from 0.
		for( int i = 1; i <= 10; i++ )
			names.Add( SceneKit.Label( "Name" + i, parent, "" ) );
		SceneKit.Set( game, "_names", names );
	}

	// A game's red and green floating scores.
	static void FloatingScores( MonoBehaviour game, Transform parent )
	{
		foreach( string colour in new[] { "Red", "Green" } )
			SceneKit.Set( game, "_floatingText" + colour, SceneKit.FloatingText( "FloatingText" + colour, parent ) );
	}

	// A panel of a game, out of sight until brought in, with its buttons.
	static T GamePanel<T>( string name, Transform panelManager, params string[] buttons ) where T : UIPanelBase
	{
		T panel = SceneKit.Panel<T>( name, panelManager );
		foreach( string button in buttons )
			SceneKit.Control<UIButton>( button + "Button", panel.transform, button );
		return panel;
	}

	// A success panel's time, bonus and score, and the pictures of the ten finds ("vault_0".."vault_9").
	static void SuccessPanel( UIPanelBase panel )
	{
		SceneKit.Set( panel, "_timeRemainingText", SceneKit.Label( "TimeRemainingText", panel.transform, "" ) );
		SceneKit.Set( panel, "_totalBonusesText", SceneKit.Label( "TotalBonusesText", panel.transform, "" ) );
		SceneKit.Set( panel, "_totalScoreText", SceneKit.Label( "TotalScoreText", panel.transform, "" ) );
		for( int i = 0; i < 10; i++ )
			SceneKit.Make( "vault_" + i, panel.transform ).AddComponent<PackedSprite>();
	}

	// The hidden-object game opened over the house (HiddenObjectGameLauncher), in front of the EZGui Camera: the game
	// (HiddenObjectGameController) with its background and bars, the speed bar, score and time, its buttons, the
	// countdown, the ten names to find, the parent of the things and the floating scores; and, as a scene of its own
	// would have, a panel manager with the instructions, pause and success panels.
	static GameObject HiddenObjectGame()
	{
		GameObject root = SceneKit.Make( "HiddenObjectGame", null );
		// This needs the house GUI to be in the scene. GameObject.Find gives null when no object
		// is found at "House GUI/EZGui Camera", and .transform then throws. The game stands 100
		// units further along z than that camera.
		root.transform.position = GameObject.Find( "House GUI/EZGui Camera" ).transform.position + new Vector3( 0, 0, 100 );
		// the game's screen is a panel, as the house's bars are
		HiddenObjectGameController game = SceneKit.Make( "HiddenObjectGame", root.transform, typeof( UIPanel ) ).AddComponent<HiddenObjectGameController>();
		Transform t = game.transform;
		SceneKit.Set( game, "_gameBackground", SceneKit.Make( "Background", t, typeof( MeshRenderer ) ).AddComponent<PackedSprite>() );
		SceneKit.Set( game, "_topBar", SceneKit.Make( "TopBar", t, typeof( MeshRenderer ) ).AddComponent<PackedSprite>() );
		SceneKit.Set( game, "_lowerBar", SceneKit.Make( "LowerBar", t, typeof( MeshRenderer ) ).AddComponent<PackedSprite>() );
		Transform topBar = SceneKit.Make( "TopBarContents", t ).transform;
		SceneKit.Set( game, "topBarContents", topBar );
		SceneKit.Set( game, "_speedBar", SceneKit.Control<UISlider>( "SpeedBar", topBar, "" ) );
		SceneKit.Set( game, "_scoreText", SceneKit.Label( "ScoreText", topBar, "" ) );
		SceneKit.Set( game, "_timeText", SceneKit.Label( "TimeText", topBar, "" ) );
		SceneKit.Set( game, "_pauseButton", SceneKit.Control<UIButton>( "PauseButton", t, "Pause" ) );
		foreach( string sound in new[] { "On", "Off" } ) // the one shown turns the sound on or off
			SceneKit.Set( game, "_mute" + sound + "Button", SceneKit.Control<UIButton>( "Mute" + sound + "Button", t, "Sound " + sound ) );
		SceneKit.Set( game, "_hintButton", SceneKit.Control<UIButton>( "HintButton", t, "Hint" ) );
		SceneKit.Set( game, "_countdownText", SceneKit.Label( "CountdownText", t, "" ) );
		NamesToFind( game, t );
		// the things' placements count from the middle of the screen, as the attic's
		SceneKit.Set( game, "hiddenObjectParent", SceneKit.Make( "HiddenObjects", t ).transform );
		FloatingScores( game, t );

		Transform panels = SceneKit.Make( "PanelManager", root.transform ).AddComponent<UIPanelManager>().transform;
		HiddenObjectInstructionsPanel instructions = SceneKit.Panel<HiddenObjectInstructionsPanel>( "HiddenObjectInstructionsPanel", panels );
		SceneKit.Control<UIButton>( "PlayNowButton", instructions.transform, "Play Now" );
		SceneKit.Control<UIButton>( "QuitButton", instructions.transform, "Quit" );
		HiddenObjectPausePanel pause = SceneKit.Panel<HiddenObjectPausePanel>( "HiddenObjectPausePanel", panels );
		SceneKit.Control<UIButton>( "ResumeButton", pause.transform, "Resume" );
		SceneKit.Control<UIButton>( "QuitButton", pause.transform, "Quit" );
		HiddenObjectSuccessPanel success = SceneKit.Panel<HiddenObjectSuccessPanel>( "HiddenObjectSuccessPanel", panels );
		// Unlike SuccessPanel, this one also shows the coins earned.
		foreach( string stat in new[] { "_timeRemainingText", "_totalBonusesText", "_totalScoreText", "_coinsEarnedText" } )
			SceneKit.Set( success, stat, SceneKit.Label( char.ToUpper( stat[1] ) + stat.Substring( 2 ), success.transform, "" ) );
		SceneKit.Control<UIButton>( "ShareButton", success.transform, "Share" );
		SceneKit.Control<UIButton>( "PlayAgainButton", success.transform, "Play Again" );
		SceneKit.Control<UIButton>( "QuitButton", success.transform, "Quit" );
		return root;
	}

	// The driving game (DrivingGameController) over the suspended house, seen by its own orthographic camera that
	// makes the game's units screen pixels (1024 x 768): the road, hills and sky layers, the four lanes (their proxies
	// stand at the car, where a touch above or below it changes lane), the vehicles named by their key, the pools of
	// scenery and road objects, the store at the end, the HUD and the game's own panel manager with its panels.
	static GameObject DrivingGame()
	{
		GameObject root = SceneKit.Make( "Driving", null );
		GameObject cameraObject = SceneKit.Make( "DrivingCamera", root.transform, typeof( Camera ) );
		Camera camera = cameraObject.GetComponent<Camera>();
		camera.orthographic = true;
		// The orthographic size is half the view's height: 384 makes the 768-pixel-high view
		// exactly 768 units tall.
		camera.orthographicSize = 384;
		UIManager ui = SceneKit.Make( "UIManager", root.transform ).AddComponent<UIManager>();
		// The game's UIManager has the driving camera as its only UI camera.
		ui.uiCameras = new EZCameraSettings[] { new EZCameraSettings() };
		ui.uiCameras[0].camera = camera;

		DrivingGameController game = SceneKit.Make( "DrivingGame", cameraObject.transform ).AddComponent<DrivingGameController>();
		Transform t = game.transform;
		// The background fills the whole 1024 x 768 view.
		SceneKit.Set( game, "_gameBackground", Sprite( "Background", t, 0, 0, 1024, 768 ) );
		SceneKit.Set( game, "_grassLayerProxy", Sprite( "Grass", t, 0, 420, 1024, 80 ) );
		// Each layer's top speed is twice its lowest. The higher the layer stands, the slower it
		// moves: road 260 to 520, hills 100 to 200, sky 30 to 60.
		SceneKit.Set( game, "_scrollingLayers", new List<ScrollingLayer> { Layer( "Road", t, 0, 260, 520 ), Layer( "Hills", t, 460, 100, 200 ), Layer( "Sky", t, 600, 30, 60 ) } );
		List<Transform> lanes = new List<Transform>();
		for( int i = 0; i < 4; i++ )
		{
			lanes.Add( SceneKit.Make( "Lane" + ( i + 1 ), t ).transform );
			// The lanes stand at x 101, one above the other 60 apart: Lane1 at y 330, then 270,
			// 210 and Lane4 at 150.
			lanes[i].localPosition = new Vector3( 101, 330 - 60 * i, 0 );
		}
		SceneKit.Set( game, "_laneProxies", lanes );
		SceneKit.Set( game, "_trees", Pool<ScrollingTreeObject>( "Tree", t, 40, 80 ) );
		SceneKit.Set( game, "_clouds", Pool<ScrollingCloudObject>( "Cloud", t, 120, 50 ) );
		SceneKit.Set( game, "_flowers", Pool<ScrollingFlowerObject>( "Flower", t, 20, 20 ) );
		SceneKit.Set( game, "_safetyPoints", Pool<ScrollingCollectableRoadObject>( "SafetyPoint", t, 40, 40 ) );
		SceneKit.Set( game, "_obstacles", Pool<ScrollingRoadObstacleObject>( "Obstacle", t, 60, 40 ) );
		SceneKit.Set( game, "_store", Sprite( "Store", t, 0, 0, 200, 150 ).gameObject.AddComponent<ScrollingBuildingObject>() );

		UIPanel hud = SceneKit.Make( "HUD", t ).AddComponent<UIPanel>();
		PackedSprite hudBar = Sprite( "HudBar", hud.transform, 0, 0, 1024, 64 );
		SceneKit.Set( game, "_pauseButton", SceneKit.Control<UIButton>( "PauseButton", hud.transform, "Pause" ) );
		SceneKit.Set( game, "_muteOnButton", SceneKit.Control<UIButton>( "MuteOnButton", hud.transform, "Sound On" ) );
		SceneKit.Set( game, "_muteOffButton", SceneKit.Control<UIButton>( "MuteOffButton", hud.transform, "Sound Off" ) );
		SceneKit.Set( game, "_safteyPointsText", SceneKit.Label( "SafetyPointsText", hud.transform, "" ) );
		SceneKit.Set( game, "_timeText", SceneKit.Label( "TimeText", hud.transform, "" ) );
		SceneKit.Set( game, "_countdownText", SceneKit.Label( "CountdownText", hud.transform, "" ) );
		List<LifeIcon> lives = new List<LifeIcon>();
		// There are three lives, "Life1" to "Life3".
		for( int i = 1; i <= 3; i++ )
			lives.Add( Sprite( "Life" + i, hud.transform, 0, 0, 30, 30 ).gameObject.AddComponent<LifeIcon>() );
		SceneKit.Set( game, "_lifeIcons", lives );
		SceneKit.Set( game, "_floatingTextRed", SceneKit.FloatingText( "FloatingTextRed", hud.transform ) );
		SceneKit.Set( game, "_floatingTextGreen", SceneKit.FloatingText( "FloatingTextGreen", hud.transform ) );

		VehicleController vehicles = SceneKit.Make( "Vehicles", t ).AddComponent<VehicleController>();
		List<Vehicle> models = new List<Vehicle>();
		foreach( string key in new[] { "Vehicle_Car", "Vehicle_SportsCar", "Vehicle_Motorcycle" } )
		{
			Vehicle vehicle = Sprite( key, vehicles.transform, 0, 0, 100, 40 ).gameObject.AddComponent<Vehicle>();
			// An empty array rather than null, so a vehicle has no wheels to go through.
			SceneKit.Set( vehicle, "_wheels", new Wheel[0] );
			SceneKit.Set( vehicle, "_laneSwitchSpeed", 0.2f );
			models.Add( vehicle );
		}
		// The vehicles keep this order: car, sports car, motorcycle.
		SceneKit.Set( vehicles, "_vehicles", models.ToArray() );
		SceneKit.Set( vehicles, "_laneProxies", lanes );
		// The HUD bar is given both to the HUD and to the vehicle controller.
		SceneKit.Set( vehicles, "_hudBar", hudBar );
		SceneKit.Set( game, "_vehicleController", vehicles );

		DrivingPanels( SceneKit.Make( "PanelManager", root.transform ).AddComponent<UIPanelManager>().transform );
		// the game's parts made in place, the camera and the game move to where a screen pixel is a unit from its corner
		cameraObject.transform.localPosition = new Vector3( 0, 0, -10 );
		// The game is a child of the camera. This puts it 10 units in front of the camera, and its
		// origin at the bottom-left of a 1024 x 768 view, since 512 and 384 are half of each. So a
		// sprite at (0, 0) shows in that corner, and one at (1024, 768) in the opposite one.
		t.localPosition = new Vector3( -512, -384, 10 );
		return root;
	}

	// The driving game's panels, each with the buttons its script switches on (their names less "Button").
	static void DrivingPanels( Transform panelManager )
	{
		DrivingInstructionsPanel instructions = SceneKit.Panel<DrivingInstructionsPanel>( "DrivingInstructionsPanel", panelManager );
		SceneKit.Label( "InstructionsText", instructions.transform, "Touch above or below your car to change lanes. Miss the obstacles, collect the safety points and reach the store!" );
		SceneKit.Control<UIButton>( "PlayNowButton", instructions.transform, "Play Now" );

		ChooseDrivingDestinationPanel choose = SceneKit.Panel<ChooseDrivingDestinationPanel>( "ChooseDrivingDestinationPanel", panelManager );
		// There is one gas sprite for each unit of fuel a vehicle can hold, named "Gas1" upwards.
		SpriteRoot[] gas = new SpriteRoot[DrivingGameController.MAX_FUEL_PER_VEHICLE];
		for( int i = 0; i < gas.Length; i++ )
			gas[i] = Sprite( "Gas" + ( i + 1 ), choose.transform, 0, 0, 20, 20 );
		SceneKit.Set( choose, "_gasSprites", gas );
		foreach( string destination in new[] { "SuperMarket", "ToyStore", "HardwareStore", "Gym" } )
			SceneKit.Control<UIButton>( destination + "Button", choose.transform, destination );
		SceneKit.Control<UIButton>( "QuitButton", choose.transform, "Quit" );

		DrivingNeedGasPanel needGas = SceneKit.Panel<DrivingNeedGasPanel>( "DrivingNeedGasPanel", panelManager );
		SceneKit.Label( "MessageText", needGas.transform, "Out of gas! Fill the tank for 50 coins." );
		SceneKit.Control<UIButton>( "BuyGasButton", needGas.transform, "Buy Gas" );
		SceneKit.Control<UIButton>( "QuitButton", needGas.transform, "Quit" );

		DrivingSuccessPanel success = SceneKit.Panel<DrivingSuccessPanel>( "DrivingSuccessPanel", panelManager );
		foreach( string stat in new[] { "_totalScoreText", "_safetyPointsText", "_positivesEarnedText", "_energyEarnedText", "_cleanlinessEarnedText" } )
			SceneKit.Set( success, stat, SceneKit.Label( char.ToUpper( stat[1] ) + stat.Substring( 2 ), success.transform, "" ) );
		foreach( string button in new[] { "Share", "PlayAgain", "Quit" } )
			SceneKit.Control<UIButton>( button + "Button", success.transform, button );

		DrivingFailurePanel failure = SceneKit.Panel<DrivingFailurePanel>( "DrivingFailurePanel", panelManager );
		SceneKit.Label( "MessageText", failure.transform, "Three crashes! Try again?" );
		SceneKit.Control<UIButton>( "PlayAgainButton", failure.transform, "Play Again" );
		SceneKit.Control<UIButton>( "QuitButton", failure.transform, "Quit" );

		PauseDrivingPanel pause = SceneKit.Panel<PauseDrivingPanel>( "PauseDrivingPanel", panelManager );
		SceneKit.Control<UIButton>( "ResumeButton", pause.transform, "Resume" );
		SceneKit.Control<UIButton>( "QuitButton", pause.transform, "Quit" );
	}

	static PackedSprite Sprite( string name, Transform parent, float x, float y, float width, float height )
	{
		PackedSprite sprite = SceneKit.Make( name, parent, typeof( MeshRenderer ) ).AddComponent<PackedSprite>();
		sprite.transform.localPosition = new Vector3( x, y, 0 );
		sprite.SetSize( width, height );
		return sprite;
	}

	// A scrolling layer at the height y of two clips that follow each other, moving between its speeds (pixels a second)
	// as the car moves right.
	static ScrollingLayer Layer( string name, Transform parent, float y, float minSpeed, float maxSpeed )
	{
		ScrollingLayer layer = SceneKit.Make( name, parent ).AddComponent<ScrollingLayer>();
		SceneKit.Set( layer, "_minSpeed", minSpeed );
		SceneKit.Set( layer, "_maxSpeed", maxSpeed );
		List<ScrollingSprite> clips = new List<ScrollingSprite>();
		for( int i = 1; i <= 2; i++ )
			clips.Add( Sprite( name + i, layer.transform, 0, y, 1024, 120 ).gameObject.AddComponent<ScrollingSprite>() );
		SceneKit.Set( layer, "_clips", clips );
		return layer;
	}

	static List<T> Pool<T>( string name, Transform parent, float width, float height ) where T : ScrollingObject
	{
		List<T> pool = new List<T>();
		// Every pool has six objects, numbered from 1, as "Tree1" to "Tree6".
		for( int i = 1; i <= 6; i++ )
			pool.Add( Sprite( name + i, parent, 0, 0, width, height ).gameObject.AddComponent<T>() );
		return pool;
	}
}
