/*
 * Store entry for wallpaper that adds a wallpaper name and wall type, and works out ownership from
 * the player's owned-item list instead of a stored flag.
 */
using UnityEngine;
using System;

public class StoreWallpaperItem : StoreItem 
{
	public string wallpaperName;
	public string wallType;
    private GlobalDataModel globalDataModel;
	
	public StoreWallpaperItem(string i_catagory, string i_subcatagory, int i_uid, string i_name, int i_price, string i_description, string i_assetName, string i_wallpaperName, string i_wallType, bool i_unpurchasable, int i_positive = 0) 
		: base(i_catagory, i_subcatagory, i_uid, i_name, i_price, i_description, i_assetName, i_positive, i_unpurchasable)
	{
		wallpaperName = i_wallpaperName;
		wallType = i_wallType;
        // The data model is looked up at construction, so it must exist in the scene when the item
        // is built; otherwise the owned property cannot be read.
        GameObject dataobj = GameObject.Find("Data Model/GlobalDataModel");
        if (dataobj != null)
        {
            globalDataModel = dataobj.GetComponent<GlobalDataModel>();
        }
	}

    public override bool owned
    {
        get
        {
            return globalDataModel.Player.OwnedItems.Contains(uid);
        }
    }
}
