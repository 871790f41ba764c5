/*
 * Describes a giftable item by id and rarity, with an optional price, name, description, icon and
 * linked store item. The shorter constructors chain down to the full one, filling missing values
 * with -1 or null. Price, name and description fall back to the linked store item when unset, and
 * the category getters read only from it.
 */
using UnityEngine;

public class GiftItem : IStoreItem {

	
	private long _uid;
	private string _fbid;
	private int _rarity;
	private int _price;
	private string _itemName;
	private string _itemDescription;
	private string _iconName;
	private StoreItem _storeItem;
		
	public GiftItem( long i_uid, int i_rarity ) : this(i_uid, i_rarity, -1)
	{
	}
	
	public GiftItem( long i_uid, int i_rarity, int i_price ) : this (i_uid, i_rarity, i_price, null)
	{
	}
	
	public GiftItem( long i_uid, int i_rarity, int i_price, string i_name ) : this (i_uid, i_rarity, i_price, i_name, null)
	{
	}
	
	public GiftItem( long i_uid, int i_rarity, int i_price, string i_name, string i_description ) : this( i_uid, i_rarity, i_price, i_name, i_description, null)
	{
	}

    public GiftItem(long i_uid, int i_rarity, int i_price, string i_name, string i_description, string i_assetName)
        : this(i_uid, i_rarity, i_price, i_name, i_description, i_assetName, null, null)
	{
	}

    public GiftItem(long i_uid, int i_rarity, int i_price, string i_name, string i_description, string i_assetName, StoreItem i_storeItem, string i_fbid)
	{	
		_uid = i_uid;
		_fbid = i_fbid;
		_rarity = i_rarity;
		_price = i_price;
		_itemName = i_name;
		_itemDescription = i_description;
		_iconName = i_assetName;
		
		if( i_storeItem != null )
		{
			// A store item with a different uid is rejected: the error is logged and the
			// constructor returns before _storeItem is assigned, leaving it null.
			if (i_storeItem.uid != _uid)
			{
				Debug.LogError("Cannot set GiftItem's store item to an item with a different id");
				return;
			}
		}
		
		_storeItem = i_storeItem;
	}
	
	public StoreItem storeItem
	{
		get { return _storeItem; }
	}
	
	public long uid
	{
		get { return _uid; }
	}
	
	public string fbid
	{
		get { return _fbid; }
	}
	
	public int rarity
	{
		get { return _rarity; }
	}
	
	public int price
	{
		get {
			// A negative price, such as the -1 default, means unset: the store item's price is
			// used, else 9999999.
			if (_price < 0)
			{
				if (_storeItem != null)
					return _storeItem.price;
				else
					return 9999999;
			}
			return _price;
		}
	}
	
	public string name
	{
		get {
			// A null or empty name defers to the store item; without one, that null or empty value
			// is returned unchanged.
			if ((_itemName == null || _itemName == string.Empty) )
			{
				if (_storeItem != null)
					return _storeItem.name;
			}
			return _itemName;
		}
	}
	
	public string description
	{
		get {
			if ((_itemDescription == null ||_itemDescription == string.Empty)  )
			{
				if (_storeItem != null)
					return _storeItem.description;
			}
			
			return _itemDescription;
		}
	}
	
	public string iconName
	{
		get { return _iconName; }
	}
	
	public string catagory
	{
		get {
			if (_storeItem != null)
				return _storeItem.catagory;
			else
				return string.Empty;
		}
	}
	
	public string subcatagory
	{
		get {
			if (_storeItem != null)
				return _storeItem.subcatagory;
			else
				return string.Empty;
		}
	}
	
}
