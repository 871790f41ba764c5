/// <summary>
/// Store item with a unit count, which XMLStoreItemProvider reads from the units attribute; all
/// other fields come from StoreItem.
/// </summary>
public class StoreGroceryItem : StoreItem
{
    public int units;

    public StoreGroceryItem(string i_catagory, string i_subcatagory, int i_uid, string i_name, int i_price, string i_description,
                                string i_assetName, int i_positive, bool i_unpurchasable, int i_units)
        : base(i_catagory, i_subcatagory, i_uid, i_name, i_price, i_description, i_assetName, i_positive, i_unpurchasable)
    {
        units = i_units;
    }
}
