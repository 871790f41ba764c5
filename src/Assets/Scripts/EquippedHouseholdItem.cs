/*
 * Ties a household item definition and its optional store entry to a scene object and to the
 * PlacedItemData used for saving. The static factories look both definitions up by uid, starting
 * from a definition, a store entry or saved placement data. Placement data is created on first
 * access and seeded with the item uid and the zero-cost flag; UpdatePlacedItem copies the object's
 * transform into it before a save. Several properties fall back to defaults when a definition is
 * missing, and dispose tears down the scene objects and drops both definitions.
 */
using System;
using System.Linq;
using UnityEngine;
using BrinoVia.WebServices.ReturnObjects.Structs;

public class EquippedHouseholdItem
{
	protected HouseholdStoreItem _storeDef = null;
	protected HouseholdItem _hhiDef = null;
	protected PlacedItemData _placedItemData = null;
	protected bool _selected = false;
	protected bool _zeroCostFlag = false;

	public GameObject gameObject = null;

	public EquippedHouseholdItem( HouseholdItem i_hhiDef, HouseholdStoreItem i_storeDef )
	{
		_hhiDef = i_hhiDef;
		_storeDef = i_storeDef;
		_placedItemData = null; // Lazy instantiate if we ever save
		_zeroCostFlag = false;
		_selected = false;

		if( _hhiDef == null )
			Debug.LogWarning( "ERROR: created an EquippedHouseholdItem without a HouseholdItem definition, its probably missing from the <housestyle>HouseholdItems.xml" );
	}

  public EquippedHouseholdItem( HouseholdItem i_hhiDef, HouseholdStoreItem i_storeDef, PlacedItemData i_placedItemData )
  {
    _hhiDef = i_hhiDef;
    _storeDef = i_storeDef;
    _placedItemData = i_placedItemData;
    _zeroCostFlag = false;
    _selected = false;
  }
	
	public HouseholdStoreItem storeItem
	{
		get{ return _storeDef; }
	}
	public HouseholdItem itemDefinition
	{
		get{ return _hhiDef; }
	}
	public bool selected
	{
		get{ return _selected; }
		set{ _selected = value; }
	}
	public bool zeroCost
	{ 
		get
		{
			if(placedItemData != null)
				return PlacedItemStatus.HasFlag(placedItemData.StatusFlags,(long)PlacedItemStatus.STATUSFLAG.ZERO_COST);
			else
				return _zeroCostFlag;
		}
		set
		{
			// Keeps the local flag and the ZERO_COST bit in step; clearing masks the bit off with
			// its complement, so other status bits stay as they were.
			_zeroCostFlag = value;
			if(placedItemData != null)
			{
				if(value == true)
					placedItemData.StatusFlags = PlacedItemStatus.SetFlag(placedItemData.StatusFlags,(long)PlacedItemStatus.STATUSFLAG.ZERO_COST);
				else
					placedItemData.StatusFlags &= ~(long)PlacedItemStatus.STATUSFLAG.ZERO_COST;
			}
		}
	}
	public PlacedItemData placedItemData
	{
		get
		{
			if(_placedItemData == null)
			{
				_placedItemData = new PlacedItemData();
				_placedItemData.DataID = 0;
				_placedItemData.StatusFlags = 0;
				// _placedItemData is already assigned at this point, so the zeroCost setter reuses
				// it instead of recursing, and any flag set before creation is written into
				// StatusFlags.
				zeroCost = _zeroCostFlag;
				if( itemDefinition != null )
					_placedItemData.ItemId = itemDefinition.uid;
			}
			return _placedItemData;
		}
	}

	// Does a translation from GameObject to PlacedItemData - so that we can save it
	public void UpdatePlacedItem()
	{
		// Requires gameObject to be set. World z becomes PosX and world x becomes PosY, cast to
		// int toward zero, so z 3.7 saves as 3 and x -2.5 as -2; a yaw of 89.6 rounds to 90.
		placedItemData.PosX = (int)gameObject.transform.position.z;
		placedItemData.PosY = (int)gameObject.transform.position.x;
		placedItemData.Orientation = Mathf.RoundToInt(gameObject.transform.rotation.eulerAngles.y);
	}

  public long dataID
  {
    set
    {
      placedItemData.DataID = value;
    }
    get
    {
      return placedItemData.DataID;
    }
  }

	public string type
	{
		get
		{
			if( itemDefinition != null )
				return itemDefinition.type;

			return String.Empty;
		}
	}
	
	public long uid
	{
		get
		{
			// Falls back to the store uid, with a warning, when the definition is missing, and to
			// 0 when both are missing.
			if( itemDefinition != null )
				return itemDefinition.uid;
			else if( storeItem != null )
			{
				Debug.LogWarning( "WARNING: every item should have at least a cursory definition entry inside its <style>HouseholdItems.xml (missing =" + storeItem.name + ")" );
				return storeItem.uid;
			}
			return 0;
		}
	}

	public bool allowPlacement
	{
		get
		{
			if( storeItem != null )
				return storeItem.allowPlacement;

			return false;
		}
	}
	
	public int price
	{
		get
		{
			// Yields 0 for items without a store entry or flagged as zero cost.
			if( storeItem != null && !zeroCost )
				return storeItem.price;

			return 0;
		}
	}

	public static EquippedHouseholdItem CreateFromHouseholdItem( HouseholdItem i_hhiDef )
	{
		StoreItem tItem = XMLStoreItemProvider.findItemByUID( i_hhiDef.uid );

		// The as cast leaves storeDef null when the uid is not found or the found item is not a
		// HouseholdStoreItem.
		HouseholdStoreItem storeDef = tItem as HouseholdStoreItem; // Found this item in the store?  If so its definition
		return new EquippedHouseholdItem( i_hhiDef, storeDef );
	}

  public static EquippedHouseholdItem CreateFromStoreItem( HouseholdStoreItem i_storeDef )
  {
		Debug.Log( "Getting Item by ID = " + i_storeDef.uid );
    HouseholdItem hhiDef = HouseholdItemManager.getHouseholdItemByID( i_storeDef.uid );
    return new EquippedHouseholdItem( hhiDef, i_storeDef );
  }

  public static EquippedHouseholdItem CreateFromPlacedItemData( PlacedItemData i_placedItemData )
  {
    long itemID = i_placedItemData.ItemId;
    HouseholdItem hhi = HouseholdItemManager.getHouseholdItemByID( itemID );
    HouseholdStoreItem storeItem = XMLStoreItemProvider.findItemByUID( itemID ) as HouseholdStoreItem;
    return new EquippedHouseholdItem( hhi, storeItem, i_placedItemData );
  }

  public void dispose()
  {
    if( gameObject != null )
    {
      // Removes the object from the grid on the scene object named House Architecture before
      // destroying it.
      GameObject.Find( "House Architecture" ).GetComponent<Grid>().RemoveItemFromGrid( this.gameObject );
      GameObject.Destroy( gameObject );
      gameObject = null;
    }

    if( this.itemDefinition != null )
    {
      foreach( FurnitureItem item in this.itemDefinition.furnitureItems )
      {
        if( item.gameObject != null )
        {
          GameObject.Destroy( item.gameObject );
          item.gameObject = null;
        }
      }
    }

    _storeDef = null;
    _hhiDef = null;
  }
}
