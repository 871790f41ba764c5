/*
 * Defines four driving destinations as statics whose sprite animation index doubles as their slot
 * in a lookup array. initFromXML builds that array. Then, for each XML node with a matching name,
 * it overwrites positives, energy and cleanliness where the attribute is present, and logs an
 * unmatched name as an error. Lookups by name or index read the array, so initFromXML must run
 * first.
 */
using System;

public class DrivingDestinationType 
{
	
    public static DrivingDestinationType SUPER_MARKET = new DrivingDestinationType("SuperMarket",0);
    public static DrivingDestinationType HARDWARE_STORE = new DrivingDestinationType("HardwareStore",1);
    public static DrivingDestinationType GYM = new DrivingDestinationType("Gym",2);
    public static DrivingDestinationType TOY_STORE = new DrivingDestinationType("ToyStore",3);

    private static DrivingDestinationType[] _allTypes;

    public string name;
    public int spriteAnimIndex;
    public int positives;
    public int energy;
    public int cleanliness;

    public DrivingDestinationType(string i_name, int i_spriteAnimIndex)
    {
        this.name = i_name;
        this.spriteAnimIndex = i_spriteAnimIndex;
    }

    public static DrivingDestinationType[] allTypes
    {
        get
        {
            return _allTypes;
        }
    }

    public static void initFromXML(XMLNodeList destinations)
    {
        // Size 4 covers indexes 0 to 3. Adding a destination means enlarging the array and
        // registering the new static below.
        _allTypes = new DrivingDestinationType[4]; //Warning: You cannot use "statics" in the XML format
        _allTypes[SUPER_MARKET.spriteAnimIndex] = SUPER_MARKET;
        _allTypes[HARDWARE_STORE.spriteAnimIndex] = HARDWARE_STORE;
        _allTypes[GYM.spriteAnimIndex] = GYM;
        _allTypes[TOY_STORE.spriteAnimIndex] = TOY_STORE;
        foreach (XMLNode node in destinations)
        {
            DrivingDestinationType type = getDestinationByName(node.attributes["name"]);
            if (type != null)
            {
                // An absent attribute leaves the field unchanged: 0 on the first load, or the
                // previous value on a reload.
                if (node.attributes.ContainsKey("positives"))
                {
                    type.positives = System.Convert.ToInt32(node.attributes["positives"]);
                }
                if (node.attributes.ContainsKey("energy"))
                {
                    type.energy= System.Convert.ToInt32(node.attributes["energy"]);
                }
                if (node.attributes.ContainsKey("cleanliness"))
                {
                    type.cleanliness = System.Convert.ToInt32(node.attributes["cleanliness"]);
                }
            }
            else
            {
                UnityEngine.Debug.LogError("ERROR parsing Driving Destination Types.  Could not find destination named: " + node.attributes["name"]);
            }			
        }
    }
	
    /// <summary>
    /// Uses an exact, case-sensitive comparison, so "gym" finds nothing while "Gym" returns GYM.
    /// </summary>
    public static DrivingDestinationType getDestinationByName(string destinationName)
    {
        foreach (DrivingDestinationType type in _allTypes)
        {
            if (type.name == destinationName)
            {
                return type;
            }
        }
        return null;
    }

    /// <summary>
    /// Direct array access with no range check. An index of 2 returns GYM, and an index outside 0
    /// to 3 throws IndexOutOfRangeException.
    /// </summary>
    public static DrivingDestinationType getDestinationBySpriteAnimIndex(int i_spriteAnimIndex)
    {
        return _allTypes[i_spriteAnimIndex];               
    }

    public string toString()
    {
        return "DrivingDestinationType:" + name + " positives:" + positives + " energy:" + energy + " cleanliness:" + cleanliness;
    }
}
