/*
 * Keeps a fixed set of four insurance types as static instances. initFromXML registers them by
 * name, copies uid, payment, interval and display name from each XML node whose name matches, and
 * indexes the filled types by uid. Both lookups return null for unknown keys and need initFromXML
 * to have run first.
 */
using System;
using System.Collections.Generic;

public class InsuranceType
{
    public static InsuranceType HOME_INSURANCE = new InsuranceType("homeInsurance");
    public static InsuranceType CAR_INSURANCE = new InsuranceType("carInsurance");
    public static InsuranceType MOTORCYCLE_INSURANCE = new InsuranceType("motorcycleInsurance");
    public static InsuranceType LIFE_INSURANCE = new InsuranceType("lifeInsurance");

    private static Dictionary<string, InsuranceType> _allTypes;
    private static Dictionary<int, InsuranceType> _allTypesID;

    public string name;
    public int uid;
    public int payment;
    public int paymentInterval;
    public string displayName;

    public InsuranceType(string name)
    {
        this.name = name;
    }

    // <Insurance name uid payment paymentInterval="<days>" displayName/>
    public static void initFromXML(XMLNodeList xml)
    {
        // Rebuilding both maps lets initFromXML run again; the static instances keep their values
        // until a node overwrites them.
        _allTypes = new Dictionary<string, InsuranceType>();
        _allTypesID = new Dictionary<int, InsuranceType>();
        _allTypes.Add(HOME_INSURANCE.name, HOME_INSURANCE);
        _allTypes.Add(CAR_INSURANCE.name, CAR_INSURANCE);
        _allTypes.Add(MOTORCYCLE_INSURANCE.name, MOTORCYCLE_INSURANCE);
        _allTypes.Add(LIFE_INSURANCE.name, LIFE_INSURANCE);

        foreach (XMLNode node in xml)
        {
            // Nodes that name an unknown type are logged and skipped.
            InsuranceType type = getTypeByName(node.attributes["name"]);
            if (type != null)
            {
                type.uid = System.Convert.ToInt32(node.attributes["uid"]);
                type.payment = System.Convert.ToInt32(node.attributes["payment"]);
                type.paymentInterval = System.Convert.ToInt32(node.attributes["paymentInterval"]);
                type.displayName = node.attributes["displayName"];
                // Dictionary.Add throws if two nodes share a uid, including when the same name is
                // listed twice.
                _allTypesID.Add(type.uid, type);
            }
            else
            {
                UnityEngine.Debug.Log("ERROR parsing Insurance.  Could not find insurance named: " + node.attributes["name"]);
            }
        }
    }

    public static InsuranceType getTypeByName(string typeName)
    {
        if (_allTypes.ContainsKey(typeName))
        {
            return _allTypes[typeName];
        }

        return null;
    }

    /// <summary>
    /// Only types present in the XML can be found by uid; a type never listed keeps uid 0 and is
    /// absent from this map.
    /// </summary>
    public static InsuranceType getTypeByUID(int i_uid)
    {
        if (_allTypesID.ContainsKey(i_uid))
        {
            return _allTypesID[i_uid];
        }

        return null;
    }
}
