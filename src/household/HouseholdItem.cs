/*
 * Plain data types for household layouts and item definitions. HouseholdItem reads a key, type,
 * uid and furniture placements from an XMLNode, creating one FurnitureItem per furniture_item
 * child. StaticItem and HouseholdItemDefinition only hold values. StaticItem exposes its integer
 * coordinates as a Vector3 and leaves orientation and gameObject to be set later.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HouseholdItem
{
	private string _key;
	private string _type;
	private long _uid;
	private List<FurnitureItem> _furnitureItems;

	public HouseholdItem()
	{
		_furnitureItems = new List<FurnitureItem>();
	}

	public string key
	{
		get { return _key; }
	}

	public string type
	{
		get { return _type; }
		set { _type = value; }
	}

	public long uid
	{
		get { return _uid; }
		set { _uid = value; }
	}

	public List<FurnitureItem> furnitureItems
	{
		get { return _furnitureItems; }
	}

	/// <summary>
	/// The key, type and uid attributes are required, and so are def and char_ID on each
	/// furniture_item; linkedID and orientation are optional. Calling this twice appends furniture
	/// to the existing list.
	/// </summary>
	public void initFromXML(XMLNode xml)
	{
		_key = xml.attributes["key"];
		_type = xml.attributes["type"];
		// Parsing through double accepts decimal or exponent text, and any fraction is truncated
		// by the cast to long.
		_uid = (long)Convert.ToDouble(xml.attributes["uid"]);
		XPath xpath = new XPath();
		XMLNodeList nodes = xpath.parse(xml, "furniture_item");
		foreach (XMLNode node in nodes)
		{
			FurnitureItem item = new FurnitureItem();
			// The Vector3 takes its x from the y attribute, its y from z and its z from x; e.g.
			// x=1 y=2 z=3 gives (2, 3, 1). The values must be whole numbers.
			item.position = new Vector3(Convert.ToInt32(node.attributes["y"]), Convert.ToInt32(node.attributes["z"]), Convert.ToInt32(node.attributes["x"]));
			item.definitionName = node.attributes["def"];
			item.characterID = node.attributes["char_ID"];
			if (node.attributes.ContainsKey("linkedID"))
			{
				item.linkedID = node.attributes["linkedID"];
			}
			// Without this attribute, orientation stays 0.
			if (node.attributes.ContainsKey("orientation"))
			{
				item.orientation = Convert.ToInt32(node.attributes["orientation"]);
			}
			_furnitureItems.Add(item);
		}
	}
}

public class StaticItem
{
	private string _definition;
	private string _id;
	private GameObject _gameObject;
	private int _x;
	private int _y;
	private int _z;
	private int _orientation;

	public StaticItem(string definition, string id, int x, int y, int z)
	{
		_definition = definition;
		_id = id;
		_x = x;
		_y = y;
		_z = z;
	}

	public string Definition
	{
		get { return _definition; }
	}

	public string ID
	{
		get { return _id; }
	}

	public GameObject gameObject
	{
		get { return _gameObject; }
		set { _gameObject = value; }
	}

	public Vector3 Coordinates
	{
		get { return new Vector3(_x, _y, _z); }
	}

	public int Orientation
	{
		get { return _orientation; }
		set { _orientation = value; }
	}
}

public class FurnitureItem
{
	public string characterID;
	public string definitionName;
	public Vector3 position;
	public string linkedID;
	public int orientation;
	public GameObject gameObject;
}

public class HouseholdItemDefinition
{
	private string _name;
	private int _uid;
	private string _key;
	private bool _moveEnabled;
	private bool _clickEnabled;
	private string _clickAction;
	private bool _hoverEnabled;
	private int _charOrientation;
	private string _tooltip;
	private GameObject _item;
	private bool _allowMultiple;
	private string _disaster;

	/// <summary>
	/// Strings and the item start null, uid starts at 0 and each flag starts false.
	/// </summary>
	public HouseholdItemDefinition()
	{
		_uid = 0;
		_moveEnabled = false;
		_clickEnabled = false;
		_hoverEnabled = false;
		_charOrientation = 0;
		_allowMultiple = false;
	}

	public string name
	{
		get { return _name; }
		set { _name = value; }
	}

	public int uid
	{
		get { return _uid; }
		set { _uid = value; }
	}

	public string key
	{
		get { return _key; }
		set { _key = value; }
	}

	public bool moveEnabled
	{
		get { return _moveEnabled; }
		set { _moveEnabled = value; }
	}

	public bool clickEnabled
	{
		get { return _clickEnabled; }
		set { _clickEnabled = value; }
	}

	public string clickAction
	{
		get { return _clickAction; }
		set { _clickAction = value; }
	}

	public bool hoverEnabled
	{
		get { return _hoverEnabled; }
		set { _hoverEnabled = value; }
	}

	public int charOrientation
	{
		get { return _charOrientation; }
		set { _charOrientation = value; }
	}

	public string tooltip
	{
		get { return _tooltip; }
		set { _tooltip = value; }
	}

	public GameObject item
	{
		get { return _item; }
		set { _item = value; }
	}

	public bool allowMultiple
	{
		get { return _allowMultiple; }
		set { _allowMultiple = value; }
	}

	public string disaster
	{
		get { return _disaster; }
		set { _disaster = value; }
	}
}
