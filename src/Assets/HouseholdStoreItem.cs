/*
 * Store entry for a household object that adds a lookup key, a placement flag and a maximum count
 * on top of the base store item. The three constructors chain down to the last one, and ownership
 * is read live from the player data in the scene's GlobalDataModel.
 */
using UnityEngine;

public class HouseholdStoreItem : StoreItem
{
    string _hiKey;

    int _hiUID;
    int _hiPrice;

    bool _allowPlacement;

    int _maxAllowed;

    GlobalDataModel globalDataModel = null;
	
    /// <summary>
    /// Chains with placement turned off and, through the next constructor, a maximum of zero.
    /// </summary>
    public HouseholdStoreItem(string i_catagory, string i_subcatagory, int i_uid, string i_name, int i_price, string i_description, 
                                string i_assetName, int i_positive, bool i_unpurchasable, string i_key)
        : this(i_catagory,i_subcatagory,i_uid,i_name,i_price,i_description,
                                i_assetName,i_positive,i_unpurchasable,i_key,false)
    {

    }

    /// <summary>
    /// Chains with maxAllowed set to zero.
    /// </summary>
    public HouseholdStoreItem(string i_catagory, string i_subcatagory, int i_uid, string i_name, int i_price, string i_description, 
                                string i_assetName, int i_positive, bool i_unpurchasable, string i_key, bool i_allowPlacement)
        : this(i_catagory, i_subcatagory, i_uid, i_name, i_price, i_description,
                                i_assetName, i_positive, i_unpurchasable, i_key, i_allowPlacement, 0)
        
    {
        
    }

    public HouseholdStoreItem(string i_catagory, string i_subcatagory, int i_uid, string i_name, int i_price, string i_description, 
                                string i_assetName, int i_positive, bool i_unpurchasable, string i_key, bool i_allowPlacement, int i_maxAllowed)
                            : base(i_catagory,i_subcatagory,i_uid,i_name,i_price,i_description,
                                i_assetName,i_positive,i_unpurchasable) 
    {
        _hiKey = i_key;
        _hiUID = i_uid;
        _hiPrice = i_price;

        _allowPlacement = i_allowPlacement;

        _maxAllowed = i_maxAllowed;

        // A GameObject named GlobalDataModel must already exist in the scene when the item is
        // built, or this line throws.
        globalDataModel = GameObject.Find("GlobalDataModel").GetComponent<GlobalDataModel>();
    }

    public string householdObjectKey { get { return _hiKey; } }
    public override bool owned
    {
        get
        {
            // Checked on every read against the player's owned UIDs, so a purchase made after
            // construction shows up at once.
            return globalDataModel.Player.OwnedItems.Contains(_hiUID);
        }
    }
    public bool allowPlacement { get { return _allowPlacement; } }
    public int maxAllowed { get { return _maxAllowed; } }
}
