/*
 * Keeps the household items shown in the house: one active item per type in a dictionary and any
 * number of placed items in a list, each with a GameObject loaded from GameItems and parented
 * under House Architecture/Items. The household's activeItems and placedItems lists feed
 * equipActiveItems and equipPlacedItems, which build the objects. equipActiveItem and
 * equipWallpaper also change activeItems and, when asked, send the change to the GlobalDataModel.
 * reset only forgets what is tracked. UpdatePlacedItemCount fires whenever the placed list is
 * cleared, grows or shrinks. FindLinkedItem and FindDisasterObject search active items, placed
 * items and XMLData static items, each in its own order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BrinoVia.WebServices.ReturnObjects.Structs;

public class EquipedHouseholdItemManager
{
	/// <summary>
	/// Created lazily by instance; hasInstance lets a caller check for it without creating it.
	/// </summary>
	private static EquipedHouseholdItemManager _instance = null;

	// one active (non placed) item per household item type, e.g. the one grill or the one tv
	private Dictionary<string, EquippedHouseholdItem> _activeItems = new Dictionary<string, EquippedHouseholdItem>();
	private List<EquippedHouseholdItem> _placedItems = new List<EquippedHouseholdItem>();

	public event BraveBexUtils.Action UpdatePlacedItemCount;

	public static EquipedHouseholdItemManager instance
	{
		get
		{
			if( _instance == null )
			{
				_instance = new EquipedHouseholdItemManager();
			}
			return _instance;
		}
	}

	public static bool hasInstance()
	{
		return _instance != null;
	}

	/// <summary>
	/// Found by scene path on every read, so the Data Model object must be in the loaded scene.
	/// </summary>
	private GlobalDataModel globalDataModel
	{
		get { return GameObject.Find( "Data Model/GlobalDataModel" ).GetComponent<GlobalDataModel>(); }
	}

	// the objects themselves go with the house scene (GlobalDataModel.ClearScene), only forget them here
	public void reset()
	{
		_activeItems.Clear();
		_placedItems.Clear();
		if( UpdatePlacedItemCount != null )
			UpdatePlacedItemCount();
	}

	// first login: the same items GlobalDataModel.AddDefaultOwnedAndActiveItemsToDatabase gives the new user on the server
	public void setDefaultItems()
	{
		Household houseHold = globalDataModel.houseHold;
		// The base ids come first, then extras by house type. VICTORIAN gets only 410024 (8 ids).
		// RANCH gets 410086, 410087 and 410024 (10 ids). MODERN gets 410086 to 410089 and 410024
		// (12 ids). Any other type gets 410086 and 410024 (9 ids).
		List<long> defaults = new List<long>() { 410008, 410011, 410049, 410015, 410019, 410023, 410085 };
		int currentHouse = houseHold.HouseType;
		if( currentHouse != (int)HouseType.eHouseType.VICTORIAN )
			defaults.Add( 410086 );
		if( currentHouse == (int)HouseType.eHouseType.RANCH || currentHouse == (int)HouseType.eHouseType.MODERN )
			defaults.Add( 410087 );
		if( currentHouse == (int)HouseType.eHouseType.MODERN )
		{
			defaults.Add( 410088 );
			defaults.Add( 410089 );
		}
		defaults.Add( 410024 );

		// Only missing ids are added, so a second call leaves no duplicates in activeItems or
		// OwnedItems.
		foreach( long id in defaults )
		{
			if( !houseHold.activeItemsContains( id ) )
				houseHold.activeItems.Add( id );
			if( !globalDataModel.Player.OwnedItems.Contains( id ) )
				globalDataModel.Player.OwnedItems.Add( id );
		}
	}

	public void equipActiveItems()
	{
		// The list is copied because equipActiveItem can remove the replaced item's id from
		// activeItems while this loop runs, which would break a foreach over the live list.
		List<long> ids = new List<long>( globalDataModel.houseHold.activeItems );
		foreach( long id in ids )
		{
			// Ids that DisasterType knows are skipped; no object is built for them.
			if( DisasterType.getTypeByID( (int)id ) != null )
				continue;

			// A wallpaper is applied as wall materials, not built as an object.
			StoreWallpaperItem wallpaper = XMLStoreItemProvider.findItemByUID( id ) as StoreWallpaperItem;
			if( wallpaper != null )
			{
				applyWallpaper( wallpaper.wallpaperName, wallpaper.wallType );
				continue;
			}

			HouseholdItem hhi = HouseholdItemManager.getHouseholdItemByID( id );
			// False because these ids already come from the household, so nothing is sent to the
			// database.
			if( hhi != null )
				equipActiveItem( EquippedHouseholdItem.CreateFromHouseholdItem( hhi ), false );
		}
	}

	public void equipPlacedItems()
	{
		foreach( PlacedItemData data in globalDataModel.houseHold.placedItems )
		{
			// An item whose definition is missing is skipped with a warning, so one bad record
			// does not stop the rest.
			EquippedHouseholdItem item = EquippedHouseholdItem.CreateFromPlacedItemData( data );
			if( item.itemDefinition == null )
			{
				Debug.LogWarning( "Placed item " + data.ItemId + " has no household item definition, not placing it." );
				continue;
			}
			// The saved PosY becomes world x and PosX becomes world z. The height is that of the
			// definition's first furniture part.
			placeItem( item, new Vector3( data.PosY, item.itemDefinition.furnitureItems[0].position.y, data.PosX ), data.Orientation );
		}
	}

	// replaces the active item of the same type, e.g. a new grill for the old one
	public void equipActiveItem( EquippedHouseholdItem i_item, bool i_updateDatabase )
	{
		Household houseHold = globalDataModel.houseHold;
		// The old item of this type is disposed. Its id leaves activeItems unless it is the same
		// uid being equipped again. oldId stays -1 when there was no old item, and that value goes
		// to UpdateActiveItems.
		EquippedHouseholdItem oldItem = getActiveItemCurrentlyEquippedByType( i_item.type );
		long oldId = -1;
		if( oldItem != null )
		{
			oldId = oldItem.uid;
			oldItem.dispose();
			_activeItems.Remove( i_item.type );
			if( oldId != i_item.uid )
				houseHold.activeItems.Remove( oldId );
		}

		// Every furniture part of the definition gets its own object. createItemObject returns
		// null for a missing prefab, so the item's gameObject is the first part that did load.
		foreach( FurnitureItem furniture in i_item.itemDefinition.furnitureItems )
		{
			GameObject go = createItemObject( furniture.definitionName, furniture.position, furniture.orientation );
			furniture.gameObject = go;
			if( i_item.gameObject == null )
				i_item.gameObject = go;
		}
		// Keyed by type, so a second item of a type always replaces the first.
		_activeItems[i_item.type] = i_item;

		if( !houseHold.activeItemsContains( i_item.uid ) )
			houseHold.activeItems.Add( i_item.uid );

		// With true, the item also becomes owned, and the new and old ids go to UpdateActiveItems.
		if( i_updateDatabase )
		{
			if( !globalDataModel.Player.OwnedItems.Contains( i_item.uid ) )
				globalDataModel.Player.OwnedItems.Add( i_item.uid );
			globalDataModel.UpdateActiveItems( i_item.uid, oldId );
		}
	}

	public EquippedHouseholdItem getActiveItemCurrentlyEquippedByType( string i_type )
	{
		if( _activeItems.ContainsKey( i_type ) )
			return _activeItems[i_type];
		return null;
	}

	public bool hasEquippedItemOfType( string i_type )
	{
		if( getActiveItemCurrentlyEquippedByType( i_type ) != null )
			return true;
		// Placed items count as well, matched by type.
		return _placedItems.Exists( item => item.type == i_type );
	}

	public void equipWallpaper( long i_uid, string i_wallpaperName, string i_wallType )
	{
		Household houseHold = globalDataModel.houseHold;
		// -1 means no wallpaper is in activeItems yet. In that case nothing is removed, and -1 is
		// passed on as the old id.
		long oldId = houseHold.getCurrentWallpaperID();
		if( oldId != -1 )
			houseHold.activeItems.Remove( oldId );
		houseHold.activeItems.Add( i_uid );
		globalDataModel.UpdateActiveItems( i_uid, oldId );

		applyWallpaper( i_wallpaperName, i_wallType );
	}

	// wallType names the wall material the paper goes over
	private void applyWallpaper( string i_wallpaperName, string i_wallType )
	{
		Material paper = Resources.Load( "Materials/" + i_wallpaperName, typeof(Material) ) as Material;
		HouseBuilder builder = GameObject.Find( "House Architecture" ).GetComponent<HouseBuilder>();
		// Both the material from Resources/Materials and the built walls are needed; without
		// either, nothing changes.
		if( paper == null || builder.walls == null )
			return;

		foreach( GameObject wall in builder.walls )
		{
			// The array is edited and then assigned back; changing it alone would not reach the
			// renderer. StartsWith also matches instanced names: for wallType Brick, a material
			// named "Brick (Instance)" is swapped too.
			Material[] mats = wall.renderer.materials;
			for( int i = 0; i < mats.Length; i++ )
			{
				if( mats[i] != null && mats[i].name.StartsWith( i_wallType ) )
					mats[i] = paper;
			}
			wall.renderer.materials = mats;
		}
	}

	// puts a placed item (furniture from the store) into the house at a world position
	public void placeItem( EquippedHouseholdItem i_item, Vector3 i_position, int i_orientation )
	{
		// A placed item builds only the first furniture part of its definition. When that prefab
		// is missing, the item is not tracked and no count event fires.
		i_item.gameObject = createItemObject( i_item.itemDefinition.furnitureItems[0].definitionName, i_position, i_orientation );
		if( i_item.gameObject == null )
			return;

		// A GardenFarm on the prefab is given the item before the item is counted.
		GardenFarm farm = i_item.gameObject.GetComponent<GardenFarm>();
		if( farm != null )
			farm.Init( i_item );

		_placedItems.Add( i_item );
		if( UpdatePlacedItemCount != null )
			UpdatePlacedItemCount();
	}

	public void removePlacedItem( EquippedHouseholdItem i_item )
	{
		// The GameObject is left as it is; callers hide or dispose it.
		_placedItems.Remove( i_item );
		if( UpdatePlacedItemCount != null )
			UpdatePlacedItemCount();
	}

	public EquippedHouseholdItem FindPlacedItem( GameObject i_object )
	{
		// Matches the item's root object, so callers must pass the object directly under House
		// Architecture/Items, not a child that was hit.
		return _placedItems.Find( item => item.gameObject == i_object );
	}

	public int GetPlacedItemsCount()
	{
		return _placedItems.Count;
	}

	public GameObject FindLinkedItem( string i_definitionName )
	{
		// Search order is active items (any furniture part), then placed items (first part only),
		// then XMLData static items. The first match with a live object wins.
		foreach( EquippedHouseholdItem item in _activeItems.Values )
		{
			foreach( FurnitureItem furniture in item.itemDefinition.furnitureItems )
			{
				if( furniture.definitionName == i_definitionName && furniture.gameObject != null )
					return furniture.gameObject;
			}
		}
		foreach( EquippedHouseholdItem item in _placedItems )
		{
			if( item.gameObject != null && item.itemDefinition.furnitureItems[0].definitionName == i_definitionName )
				return item.gameObject;
		}
		foreach( StaticItem item in XMLData.staticItems )
		{
			if( item.Definition == i_definitionName && item.gameObject != null )
				return item.gameObject;
		}
		return null;
	}

	// the house object a disaster can strike: a static item of the house, else an equipped item, whose definition lists it
	public object FindDisasterObject( string i_disasterName )
	{
		// Returns a StaticItem or an EquippedHouseholdItem, so the caller must check the type of
		// the result. Static items win over equipped ones.
		foreach( StaticItem item in XMLData.staticItems )
		{
			if( HasDisaster( item.Definition, i_disasterName ) )
				return item;
		}
		foreach( EquippedHouseholdItem item in _activeItems.Values )
		{
			if( item.gameObject != null && HasDisaster( item.itemDefinition.furnitureItems[0].definitionName, i_disasterName ) )
				return item;
		}
		foreach( EquippedHouseholdItem item in _placedItems )
		{
			if( item.gameObject != null && HasDisaster( item.itemDefinition.furnitureItems[0].definitionName, i_disasterName ) )
				return item;
		}
		return null;
	}

	private bool HasDisaster( string i_definitionName, string i_disasterName )
	{
		if( !XMLData.houseHoldItems.ContainsKey( i_definitionName ) )
			return false;
		string disasters = XMLData.houseHoldItems[i_definitionName].disaster;
		if( string.IsNullOrEmpty( disasters ) )
			return false;
		// The disaster field is a colon-separated list. "fire:flood" matches fire and flood but
		// not fir.
		return Array.IndexOf( disasters.Split( ':' ), i_disasterName ) > -1;
	}

	private GameObject createItemObject( string i_definitionName, Vector3 i_position, int i_orientation )
	{
		GameObject prefab = Resources.Load( "GameItems/" + i_definitionName, typeof(GameObject) ) as GameObject;
		if( prefab == null )
		{
			Debug.LogWarning( "Could not load household item GameItems/" + i_definitionName );
			return null;
		}

		// The orientation is a yaw in degrees about the y axis.
		GameObject go = GameObject.Instantiate( prefab, i_position, Quaternion.Euler( 0, i_orientation, 0 ) ) as GameObject;
		go.name = prefab.name;
		go.transform.parent = GameObject.Find( "House Architecture/Items" ).transform;

		// Only objects with a BoxCollider get a FootprintComponent. Only at home are they also
		// added to the Grid; on a visit they stay out of it.
		if( go.GetComponent<BoxCollider>() != null )
		{
			go.AddComponent( typeof(FootprintComponent) );
			if( globalDataModel.AtHome )
				GameObject.Find( "House Architecture" ).GetComponent<Grid>().AddObject( go );
		}

		// The XMLData entry of that name points at the object built most recently.
		if( XMLData.houseHoldItems.ContainsKey( go.name ) )
			XMLData.houseHoldItems[go.name].item = go;

		return go;
	}
}
