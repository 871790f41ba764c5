/*
 * Defines nine seed types, including a DIRT entry, and loads their category, prices, food value
 * and timings from XML. initFromXML places each static in an array at its typeID. Then, for each
 * XML node with a matching name, it copies the attributes and converts grow and wilt times from
 * "count:unit" strings into milliseconds. The growTime and wiltTime properties return one minute
 * instead when GardenPlotManager's override flag is set. Lookups by exact name, by embedded name
 * and by typeID are available, and the name and id lookups need initFromXML to have run.
 */
using System;

public class PlantSeedType 
{
    public static PlantSeedType DIRT = new PlantSeedType("Dirt",0);
	public static PlantSeedType CARROT = new PlantSeedType("Carrot",1);
	public static PlantSeedType LETTUCE = new PlantSeedType("Lettuce",2);
	public static PlantSeedType POTATO = new PlantSeedType("Potato",3);
	public static PlantSeedType TOMATO = new PlantSeedType("Tomato",4);
	public static PlantSeedType IRIS = new PlantSeedType("Iris",5);
	public static PlantSeedType DAISY = new PlantSeedType("Daisy",6);
	public static PlantSeedType SUNFLOWER = new PlantSeedType("Sunflower",7);
	public static PlantSeedType TULIP = new PlantSeedType("Tulip",8);
	
    public static string CATEGORY_VEGETABLE = "vegetable";
    public static string CATEGORY_FLOWER = "flower";
    private static PlantSeedType[] _allTypes;
    public string name;
    public int typeID;
    public string category;

    public int price;

    public int saleValue;

    public int foodValue;

    private float _growTime;

    private float _wiltTime;

    public PlantSeedType(string name, int typeID)
    {
        this.name = name;
        this.typeID = typeID;
    }

    public static PlantSeedType[] allTypes
    {
        get
        {
            return _allTypes;
        }
    }

    public static void initFromXML(XMLNodeList plantSeeds)
    {
        // Size 9 covers typeIDs 0 to 8.
        _allTypes = new PlantSeedType[9]; //Warning: You cannot use "statics" in the XML format
        _allTypes[DIRT.typeID] = DIRT;
        _allTypes[CARROT.typeID] = CARROT;
        _allTypes[LETTUCE.typeID] = LETTUCE;
        _allTypes[POTATO.typeID] = POTATO;
        _allTypes[TOMATO.typeID] = TOMATO;
        _allTypes[IRIS.typeID] = IRIS;
        _allTypes[DAISY.typeID] = DAISY;
        _allTypes[SUNFLOWER.typeID] = SUNFLOWER;
        _allTypes[TULIP.typeID] = TULIP;
		
		foreach(XMLNode node in plantSeeds)
		{
			PlantSeedType type = getPlantByName(node.attributes["name"]);
			if(type != null)
			{				
				if(node.attributes.ContainsKey("category"))
				{
					type.category = node.attributes["category"];
				}
				// validate the category
				if( !(type.category == CATEGORY_VEGETABLE || type.category == CATEGORY_FLOWER || type == DIRT))
				{
					UnityEngine.Debug.LogError("ERROR: a plant seed type has an invalid category in the xml.  plant's name: " + type.name + "  xml entered category: " + type.category);                    
				}
                if(node.attributes.ContainsKey("price"))
                {
                    type.price = System.Convert.ToInt32(node.attributes["price"]);
                }
                if (node.attributes.ContainsKey("saleValue"))
                {
                    type.saleValue = System.Convert.ToInt32(node.attributes["saleValue"]);
                }
                if (node.attributes.ContainsKey("foodValue"))
                {
                    type.foodValue = System.Convert.ToInt32(node.attributes["foodValue"]);
                }
				if(node.attributes.ContainsKey("growTime"))
				{
                    // Stored in milliseconds, as produced by parseTimeString.
                    type._growTime = PlantSeedType.parseTimeString(node.attributes["growTime"]);
				}
				if(node.attributes.ContainsKey("wiltTime"))
				{
                    type._wiltTime = PlantSeedType.parseTimeString(node.attributes["wiltTime"]);
				}
				
			}
			else
			{
				UnityEngine.Debug.LogError("ERROR parsing Plant Seed Types.  Could not find plant named: " + node.attributes["name"]);
				
			}			
		}
    }
	/// <summary>
	/// Turns "never" into 0 and "count:unit" into milliseconds; for example, "3:hours" gives 3 ×
	/// 1000 × 60 × 60 = 10,800,000. The unit is lower-cased first, so "Hours" also works. An
	/// unknown unit leaves the count unscaled.
	/// </summary>
	private static float parseTimeString(string timeString)
	{
		if(timeString == "never")
		{
			return 0f;
		}

        string[] parts = timeString.Split(new char[]{':'});
		
		// ToUInt32 throws OverflowException on a negative count and FormatException on non-digits.
		// A string with no colon throws IndexOutOfRangeException at parts[1].
		float time = System.Convert.ToUInt32(parts[0]);
        string suffix = parts[1];
		suffix = suffix.ToLower();
		switch(suffix)
		{
		case "days" :
			time *= 1000f * 60f * 60f * 24f;
			break;
		case "hours" :
			time *= 1000f * 60f * 60f;
			break;
		case "minutes":
			time *= 1000f * 60f;
			break;
		case "seconds":
			time *= 1000f;
			break;
		}
		return time;
	}
	
    public float growTime
    {
        get
        {
			// The flag is checked on every read, so toggling it changes all seeds at once without
			// reloading XML.
			if(GardenPlotManager.Instance.overrideGrowWiltTimes)
			{
				return 60000f; // 1 min			
			}
			return _growTime;
		}
    }

    public float wiltTime
    {
        get
        {
			if(GardenPlotManager.Instance.overrideGrowWiltTimes)
			{
				return 60000f; // 1 min			
			}
            return _wiltTime;
        }
    }

    /// <summary>
    /// Uses an exact, case-sensitive match against name, so "carrot" returns null while "Carrot"
    /// returns CARROT.
    /// </summary>
    public static PlantSeedType getPlantByName(string plantName)
    {
        foreach (PlantSeedType type in _allTypes)
        {
            if (type.name == plantName)
            {
                return type;
            }
        }
        return null;
    }

	
	// the name must containt the name, case insensitive
	// given "carrotSprout", it will return Carrot type
    public static PlantSeedType getPlantByNameEmbedded(string i_fullString)
    {
		// Tests run in the order below and the first hit wins, so a string containing both "dirt"
		// and "tulip" returns DIRT. A null argument throws at ToLower.
		string t_name = i_fullString.ToLower();
		if (t_name.Contains("dirt"))
		{
			return PlantSeedType.DIRT;
		}
		else if (t_name.Contains("carrot"))
		{
			return PlantSeedType.CARROT;
		}
		else if (t_name.Contains("lettuce"))
		{
			return PlantSeedType.LETTUCE;
		}
		else if (t_name.Contains("potato"))
		{
			return PlantSeedType.POTATO;
		}
		else if (t_name.Contains("tomato"))
		{
			return PlantSeedType.TOMATO;
		}
		else if (t_name.Contains("iris"))
		{
			return PlantSeedType.IRIS;
		}
		else if (t_name.Contains("daisy"))
		{
			return PlantSeedType.DAISY;
		}
		else if (t_name.Contains("sunflower"))
		{
			return PlantSeedType.SUNFLOWER;
		}
		else if (t_name.Contains("tulip"))
		{
			return PlantSeedType.TULIP;
		}
		return null;
    }

	
    /// <summary>
    /// Direct array read in which ids 0 to 8 are valid and any other id throws
    /// IndexOutOfRangeException.
    /// </summary>
    public static PlantSeedType getPlantByTypeId(int typeId)
    {
        return PlantSeedType._allTypes[typeId];
    }
	
	public string toString()
	{
		// Uses the growTime property, so the printed value follows the override flag and needs
		// GardenPlotManager.Instance.
		return "PlantSeedType:" + name + " growTime:" + growTime + " category:" + category + " price:" + price;		
	}

}
