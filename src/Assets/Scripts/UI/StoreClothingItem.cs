/// <summary>
/// Store item carrying clothingName, which PurchaseController applies to a character as an outfit,
/// hair or accessory, chosen by the item's subcatagory.
/// </summary>
public class StoreClothingItem : StoreItem
{
    public string clothingName;

    public StoreClothingItem(string i_catagory, string i_subcatagory, int i_uid, string i_name, int i_price, string i_description,
                                string i_assetName, int i_positive, bool i_unpurchasable, string i_clothingName)
        : base(i_catagory, i_subcatagory, i_uid, i_name, i_price, i_description, i_assetName, i_positive, i_unpurchasable)
    {
        clothingName = i_clothingName;
    }
}
