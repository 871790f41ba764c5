/*
 * Describes nine kinds of household disaster as static instances and loads their game data from
 * XML. initFromXML first indexes the statics by name. Then, for each XML node, it finds the
 * matching disaster, fills in its uid, repair cost, insurance link and pop-up title and
 * description, and indexes it a second time by uid. Only disasters that appear in the XML reach
 * the uid table. Both lookups return null for an unknown key and need initFromXML to have run.
 */
using System;
using System.Collections.Generic;

public class DisasterType
{
    public static DisasterType BURGLURY = new DisasterType("burglary",false);
    /// <summary>
    /// The second argument sets hideAfterFix, and only ROOF_LEAK and FALLEN_TREE pass true.
    /// </summary>
    public static DisasterType ROOF_LEAK = new DisasterType("roofLeak",true);
    public static DisasterType FALLEN_TREE = new DisasterType("fallenTree",true);
    public static DisasterType CAR_ACCIDENT = new DisasterType("carAccident",false);
    public static DisasterType MOTORCYCLE_ACCIDENT = new DisasterType("motorcycleAccident",false);
    public static DisasterType BURST_PIPE = new DisasterType("burstPipe",false);
    public static DisasterType BROKEN_WINDOW = new DisasterType("brokenWindow",false);
    public static DisasterType FIRE = new DisasterType("fire",false);
    public static DisasterType BOAT_ACCIDENT = new DisasterType("boatAccident",false);

    private static Dictionary<string, DisasterType> _allTypes;
    private static Dictionary<int, DisasterType> _allTypesID;

    public string name;
    public int uid;
    public int repairCost;
    public InsuranceType insuranceType;
    public bool hideAfterFix;
    public string title;
    public string description;

    private string _insuranceTypeId;

    public DisasterType(string name, bool hide)
    {
        this.name = name;
        this.hideAfterFix = hide;
    }

    public static Dictionary<string, DisasterType> allTypes
    {
        get
        {
            return _allTypes;
        }
    }


    public static Dictionary<int, DisasterType> allTypesID
    {
        get
        {
            return _allTypesID;
        }
    }

    public static void initFromXML(XMLNodeList xml)
    {
        _allTypes = new Dictionary<string, DisasterType>();
        _allTypesID = new Dictionary<int, DisasterType>();
        // Dictionary.Add throws on a repeated key, so each static needs a distinct name.
        _allTypes.Add(BURGLURY.name, BURGLURY);
        _allTypes.Add(ROOF_LEAK.name, ROOF_LEAK);
        _allTypes.Add(FALLEN_TREE.name, FALLEN_TREE);
        _allTypes.Add(CAR_ACCIDENT.name, CAR_ACCIDENT);
        _allTypes.Add(MOTORCYCLE_ACCIDENT.name, MOTORCYCLE_ACCIDENT);
        _allTypes.Add(BURST_PIPE.name, BURST_PIPE);
        _allTypes.Add(BROKEN_WINDOW.name, BROKEN_WINDOW);
        _allTypes.Add(FIRE.name, FIRE);
        _allTypes.Add(BOAT_ACCIDENT.name, BOAT_ACCIDENT);
        XPath xpath = new XPath();

        foreach (XMLNode node in xml)
        {
            DisasterType type = getTypeByName(node.attributes["name"]);
            if (type != null)
            {
                type.uid = System.Convert.ToInt32(node.attributes["uid"]);
                type.repairCost = System.Convert.ToInt32(node.attributes["repairCost"]);
                // Goes through the property setter, which also resolves the InsuranceType object
                // right here during loading.
                type.insuranceTypeId = node.attributes["insuranceType"];
                type.title = xpath.parse(node, "popUpTitle")[0].innerText;
                type.description = xpath.parse(node, "popUpDescription")[0].innerText;
                // Add throws ArgumentException if two XML nodes share a uid. Calling initFromXML
                // again starts from empty dictionaries.
                _allTypesID.Add(type.uid, type);
            }
            else
            {
                UnityEngine.Debug.Log("ERROR parsing Disasters.  Could not find disaster named: " + node.attributes["name"]);
            }
        }
    }

    /// <summary>
    /// A null typeName makes ContainsKey throw ArgumentNullException.
    /// </summary>
    public static DisasterType getTypeByName(string typeName)
    {
        if (_allTypes.ContainsKey(typeName))
        {
            return _allTypes[typeName];
        }

        return null;
    }

    public static DisasterType getTypeByID(int i_uid)
    {
        if (_allTypesID.ContainsKey(i_uid))
        {
            return _allTypesID[i_uid];
        }

        return null;
    }

    /// <summary>
    /// Keeps the raw id string and the resolved InsuranceType together; assigning the id is the
    /// only place in this class that sets insuranceType.
    /// </summary>
    public string insuranceTypeId
    {
        get
        {
            return _insuranceTypeId;
        }
        set
        {
            this._insuranceTypeId = value;
            this.insuranceType = InsuranceType.getTypeByName(value);
        }
    }

    /// <summary>
    /// The name is lower-case, so this is a plain method and not an override of Object.ToString.
    /// String concatenation and debuggers will not call it.
    /// </summary>
    public string toString()
    {
        return "DisasterType: " + name + " repairCost: " + repairCost + " insuranceType: " + this._insuranceTypeId;
    }
}
