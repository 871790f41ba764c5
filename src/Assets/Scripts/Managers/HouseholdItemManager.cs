/*
 * Loads household item definitions from the XML nodes named household_item and keeps them in
 * static lookup tables. Each item is stored twice in one dictionary, under its key and under its
 * uid as a string, and is also appended to a per-type list. The getters only read these tables, so
 * init must run first because it creates them; calling init again replaces all tables.
 */
using UnityEngine;
using System.Collections.Generic;

public class HouseholdItemManager
{
	private static Dictionary<string, HouseholdItem> _items;
	private static Dictionary<string, List<HouseholdItem>> _itemsByType;
	
	public HouseholdItemManager()
	{
	}
	
	public static void init(XMLNode i_xml)
	{
		_items = new Dictionary<string, HouseholdItem>();
		_itemsByType = new Dictionary<string, List<HouseholdItem>>();	
		
		XPath path = new XPath();
		XMLNodeList nodes = path.parse(i_xml, "household_item");
		
		foreach(XMLNode node in nodes)
		{
			HouseholdItem h_item = new HouseholdItem();
			h_item.initFromXML(node);
			
			_items[h_item.key] = h_item;
			// Keys and uid strings share one dictionary, so a later entry with the same string
			// overwrites the earlier one.
			_items[h_item.uid.ToString()] = h_item;
			List<HouseholdItem> list;
			if(!_itemsByType.ContainsKey(h_item.type))
			{
				list = new List<HouseholdItem>();
				_itemsByType[h_item.type] = list;
			}
			else
			{
				list = _itemsByType[h_item.type];			
			}
			list.Add(h_item);
			
		}
	}
	
	/// <summary>
	/// Returns the shared stored list itself, or null for a type that no item had.
	/// </summary>
	public static List<HouseholdItem> getHouseholdItemsByType(string i_type)
	{
		if(_itemsByType.ContainsKey(i_type))
		{
			return _itemsByType[i_type];
		}	
		return null;
	}

	public static HouseholdItem getHouseholdItemByKey(string i_key)
	{
		if(_items.ContainsKey(i_key))
		{
			return _items[i_key];
		}	
		return null;
	}
	
	/// <summary>
	/// The uid is converted to the same string form used in init, so this finds entries stored
	/// under the uid.
	/// </summary>
	public static HouseholdItem getHouseholdItemByID(long i_uid)
	{
		if(_items.ContainsKey(i_uid.ToString()))
		{
			return _items[i_uid.ToString()];
		}	
		return null;
	}

}
