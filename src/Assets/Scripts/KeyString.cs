/*
 * Replaces placeholder keys in loaded XML text with values from the current household. init must
 * run first: it fills the key list and finds the GlobalDataModel component in the scene, which
 * every replacement then reads. getReplacementText switches on the exact key and returns a name, a
 * job title or a coin amount. It returns an empty string when nothing applies.
 */
using UnityEngine;
using System.Collections.Generic;

public class KeyString
{
    // the text used in an xml file that will be replaced after the file is loaded.
    public const string FAMILY_MEMBER = "family member";
    public const string POSITION = "position";
    public const string SPOUSE = "Spouse";
    public const string CHILD = "child";
    public const string BONUS = "bonus";

    private static string[] _allKeys;
    private static GlobalDataModel globalDataModel;

    public static void init()
    {
        _allKeys = new string[5];
        _allKeys[0] = FAMILY_MEMBER;
        _allKeys[1] = POSITION;
        _allKeys[2] = SPOUSE;
        _allKeys[3] = CHILD;
        _allKeys[4] = BONUS;

        // The object is looked up by scene path once. If it is missing, GameObject.Find returns
        // null and the GetComponent call throws.
        globalDataModel = GameObject.Find("Data Model/GlobalDataModel").GetComponent<GlobalDataModel>();
    }

    public static string[] allKeys
    {
        get
        {
            return _allKeys;
        }
    }
	
	/// <summary>
	/// Same as passing forSpouse false, so POSITION and BONUS describe the player.
	/// </summary>
	public static string getReplacementText( string keyText )
	{
		return getReplacementText( keyText, false );
	}

    // returns a random value for a given key.
    public static string getReplacementText(string keyText, bool forSpouse)
    {
        string returnValue = string.Empty;
        List<string> words = new List<string>();

        switch (keyText)
        {
            case FAMILY_MEMBER:
                // The player is always added, so the list has at least one entry and the random
                // pick below cannot fail.
                words.Add(globalDataModel.houseHold.Player.Profile.Name);
                if (globalDataModel.houseHold.Spouse != null)
                {
                    words.Add(globalDataModel.houseHold.Spouse.Profile.Name);
                }
                int numKids = globalDataModel.houseHold.Kids.Count;
                for (int i = 0; i < numKids; i++)
                {
                    words.Add(globalDataModel.houseHold.Kids[i].Profile.Name);
                }
                // The int overload of Random.Range excludes its upper bound. With a player, a
                // spouse and two kids, Count is 4 and index falls in 0 to 3.
                int index = UnityEngine.Random.Range(0, words.Count);
                returnValue = words[index];
                break;

            case POSITION:
                if (forSpouse)
                {
                    // There is no null check here, so a POSITION or BONUS request with forSpouse
                    // true expects a spouse to exist.
                    returnValue = globalDataModel.houseHold.Spouse.Position.name;
                }
                else
                {
                    returnValue = globalDataModel.houseHold.Player.Position.name;
                }
                break;


            case SPOUSE:
                if (globalDataModel.houseHold.Spouse != null)
                {
                    returnValue = globalDataModel.houseHold.Spouse.Profile.Name;
                }
                break;

            case CHILD:
                numKids = globalDataModel.houseHold.Kids.Count;
                for (int i = 0; i < numKids; i++)
                {
                    words.Add(globalDataModel.houseHold.Kids[i].Profile.Name);
                }
                index = UnityEngine.Random.Range(0, words.Count);
                // Guards a household with no kids, which gets the empty string.
                if (words.Count > 0)
                {
                    returnValue = words[index];
                }
                break;
            
            case BONUS:
                if (forSpouse)
                {
                    // With a rate of 50 this yields "50 coins".
                    returnValue = globalDataModel.houseHold.Spouse.Position.rate + " coins";
                }
                else
                {
                    returnValue = globalDataModel.houseHold.Player.Position.rate + " coins";
                }
                break;

            // Any other key, including a known key in a different letter case, returns the empty
            // string.
            default:
                break;
        }


        return returnValue;
    }
}
