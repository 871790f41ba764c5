using UnityEngine;

// The prefabs the code loads by path as a GameObject: each built with the children and components the scripts
// look for. Null = none here (the engine gives a blank placeholder: clothing and other art).
public static class Prefabs
{
	// The animations CharacterControls plays.
	static readonly string[] CHARACTER_ANIMATIONS = { "idle", "walk", "work", "sit", "rake", "dance", "sweep", "gardening", "talk", "swim", "exercise", "eat", "sleep", "play", "jump", "shower", "detect", "detectidle" };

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
				return PipeTile( path.Substring( "Gui/Minigames/".Length ) );
			case "Gui/MetalDetectorUI":
				return MetalDetectorMeter();
			case "Gui/snow":
			case "Gui/rain":
				// the weather falling over the house (WeatherManager), its particles paused during a minigame
				return SceneKit.Make( path.Substring( "Gui/".Length ), null, typeof( ParticleSystem ), typeof( MeshRenderer ) );
		}
		if( path.StartsWith( "GameItems/" ) )
			return GameItem( path.Substring( "GameItems/".Length ) );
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
		SceneKit.Make( "handle", body.transform, typeof( MeshRenderer ) ).GetComponent<MeshRenderer>().enabled = false;
		SceneKit.Make( "Broom", body.transform, typeof( MeshRenderer ) ).GetComponent<MeshRenderer>().enabled = false;
		SceneKit.Make( "metal_detector", body.transform, typeof( MeshRenderer ) ).GetComponent<MeshRenderer>().enabled = false;

		SceneKit.Make( "ProgressBar", root.transform, typeof( UIProgressBar ) );
		GameObject floatingText = SceneKit.Make( "FloatingTextController", root.transform, typeof( FloatingTextController ) );
		SceneKit.Label( "Text", floatingText.transform, "" );

		NeedBubble( root.transform, 80 );

		GameObject pivot = SceneKit.Make( "CameraPivot", root.transform );
		GameObject cameraObject = SceneKit.Make( "Camera", pivot.transform, typeof( Camera ), typeof( ZoomCamera ) );
		cameraObject.tag = "MainCamera";
		cameraObject.transform.localPosition = new Vector3( 0, 400, -400 );
		cameraObject.transform.localRotation = Quaternion.Euler( 45, 0, 0 );

		CharacterControls controls = root.GetComponent<CharacterControls>();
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
		bubbleRenderer.material = new Material( (Shader)null );
		bubble.AddComponent<NeedIcon>().bubbleRenderer = bubbleRenderer;
	}

	// A dog or a cat: it walks about the yard, goes to its bowl when hungry and fed, eats and sleeps (Pet).
	static GameObject PetModel( string name )
	{
		GameObject root = SceneKit.Make( name, null, typeof( Rigidbody ), typeof( NavigationAgentComponent ), typeof( PathAgentComponent ), typeof( SteeringAgentComponent ), typeof( Animation ) );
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
		bed.size = new Vector3( 2 * Grid.CELL_SIZE - 2, 4, 2 * Grid.CELL_SIZE - 2 );
		bed.center = new Vector3( 0, 2, 0 );
		GardenFarm farm = garden.AddComponent<GardenFarm>();
		for( int i = 0; i < 4; i++ )
		{
			GameObject plotObject = SceneKit.Make( i.ToString(), garden.transform, typeof( BoxCollider ) );
			plotObject.transform.localPosition = new Vector3( ( i % 2 - 0.5f ) * Grid.CELL_SIZE, 0, ( i / 2 - 0.5f ) * Grid.CELL_SIZE );
			BoxCollider box = plotObject.GetComponent<BoxCollider>();
			box.size = new Vector3( Grid.CELL_SIZE - 2, 8, Grid.CELL_SIZE - 2 );
			box.center = new Vector3( 0, 8, 0 );
			GardenPlot plot = plotObject.AddComponent<GardenPlot>();
			SceneKit.Set( plot, "_farm", farm );
			farm.plots.Add( plot );
			System.Collections.Generic.List<string> stages = new System.Collections.Generic.List<string> { "garden:garden", "garden:sprout", "garden:withered1", "garden:withered2" };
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
		Vector3[] sides = { new Vector3( Grid.CELL_SIZE, 0, 0 ), new Vector3( -Grid.CELL_SIZE, 0, 0 ), new Vector3( 0, 0, Grid.CELL_SIZE ), new Vector3( 0, 0, -Grid.CELL_SIZE ) };
		for( int i = 0; i < sides.Length; i++ )
		{
			GameObject setting = SceneKit.Make( "Setting" + ( i + 1 ), food );
			setting.SetActive( false );
			GameObject chair = SceneKit.Make( "Chair" + ( i + 1 ), table.transform, typeof( BoxCollider ) );
			CellBox( chair );
			chair.AddComponent<DiningChair>().foodDish = setting;
			AttachPoints( chair.transform, "" );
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
		SceneKit.Set( item, "text", SceneKit.Label( "Text", row.transform, "" ) );
		return row;
	}

	// A garment of the fashion show, on the rack (RackItem) or on the model (ModelItem): a blank picture whose states
	// are the garments of the clothing list, each named by its id.
	static GameObject Garment( System.Type type )
	{
		UIStateToggleBtn garment = (UIStateToggleBtn)SceneKit.Make( type.Name, null, type ).GetComponent( type );
		XMLNode clothing = new XMLReader().read( ( Resources.Load( "xml/minigames/clothing", typeof( TextAsset ) ) as TextAsset ).text );
		System.Collections.Generic.List<string> ids = new System.Collections.Generic.List<string>();
		foreach( XMLNode item in new XPath().parse( clothing, "Item" ) )
			ids.Add( item.attributes["id"] );
		garment.states = ids.ToArray();
		return garment.gameObject;
	}

	// A tile of the circuit game (ComputingMinigame): lit while the current reaches it, turned a quarter by a tap; 50
	// units a side, so seven to a row span the board from its left edge at -174.
	static GameObject PipeTile( string name )
	{
		PipeTile tile = SceneKit.Control<PipeTile>( name, null, "" );
		tile.states = new string[] { "Dark", "Lit" };
		tile.width = tile.height = 50;
		return tile.gameObject;
	}
}
