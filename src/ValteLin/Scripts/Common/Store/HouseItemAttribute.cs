/*
 * Extends the household store item with one read-only string set once from the last optional
 * constructor argument, which defaults to empty; every other argument goes straight to the base
 * constructor.
 */
using System;

/// <summary>
///  This class represent a HouseHold Store Item. 
/// </summary>
public class HouseItemAttribute : HouseholdStoreItem
{
    private string _attribute;
	
    public HouseItemAttribute(string i_catagory, string i_subcatagory, int i_uid, string i_name, int i_price, string i_description, string i_assetName, int i_positive
                            , bool i_unpurchasable, string i_key, bool i_allowPlacement=false, int i_maxAllowed =0, string i_attribute="")
					: base(i_catagory, i_subcatagory, i_uid, i_name, i_price, i_description, i_assetName, i_positive, i_unpurchasable, i_key, i_allowPlacement, i_maxAllowed )
    {
        _attribute = i_attribute;
    }
	
	public string Attribute
	{
		get
		{
			return _attribute;
		}
	}
}
