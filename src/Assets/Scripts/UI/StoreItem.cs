/*
 * Base store entry: the constructor copies the parsed XML attributes into public fields, storing
 * the asset name as iconName. owned tells whether the player's owned items hold this uid.
 */
using UnityEngine;

public class StoreItem
{
    public int uid;
    public int price;
    public string name;
    public string description;
    public string iconName;
    public string catagory;
    public string subcatagory;
    public bool unpurchasable;

    public UIListItemContainer listItem;

    public StoreItem(string i_catagory, string i_subcatagory, int i_uid, string i_name, int i_price, string i_description,
                        string i_assetName, int i_positive, bool i_unpurchasable)
    {
        catagory = i_catagory;
        subcatagory = i_subcatagory;
        uid = i_uid;
        name = i_name;
        price = i_price;
        description = i_description;
        iconName = i_assetName;
        unpurchasable = i_unpurchasable;
    }

    // Bought items are kept in the player's owned items; groceries never are.
    public virtual bool owned
    {
        get
        {
            // Looks up GlobalDataModel by scene path on every read; because the property is
            // virtual, subclasses may answer differently.
            GlobalDataModel globalDataModel = GameObject.Find("Data Model/GlobalDataModel").GetComponent<GlobalDataModel>();
            return globalDataModel.Player.OwnedItems.Contains(uid);
        }
    }
}
