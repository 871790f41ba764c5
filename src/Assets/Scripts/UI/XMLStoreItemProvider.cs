/*
 * Parses <item> children into StoreItem objects, choosing the subclass from the type attribute. It
 * keeps them in XML order along with the sum of all their prices. storeItems stays null until init
 * runs, which IsDataReady reports; findItemByUID walks that list and needs init to have run. Each
 * init call replaces the list and restarts the sum.
 */
using System;
using System.Collections;

public static class XMLStoreItemProvider
{
    /// <summary>
    /// Holds only StoreItem instances, in the order init read them.
    /// </summary>
    private static ArrayList _storeItems;
    private static int _sumTotalOfPrices;

    public static ArrayList storeItems
    {
        get { return _storeItems; }
    }

    public static int SumTotalOfPrices
    {
        get { return _sumTotalOfPrices; }
    }

    // <item type="household|pet|wallpaper|clothing|grocery" catagory subcatagory uid name price description icon
    //       [positive] [unpurchasable="true"] + the attributes of its type/>
    public static void init(XMLNode i_xml)
    {
        _storeItems = new ArrayList();
        _sumTotalOfPrices = 0;

        XPath path = new XPath();
        XMLNodeList nodes = path.parse(i_xml, "item");

        foreach (XMLNode node in nodes)
        {
            string catagory = node.attributes["catagory"];
            string subcatagory = node.attributes["subcatagory"];
            int uid = Convert.ToInt32(node.attributes["uid"]);
            string name = node.attributes["name"];
            int price = Convert.ToInt32(node.attributes["price"]);
            string description = node.attributes["description"];
            string icon = node.attributes["icon"];
            // positive defaults to 0 when absent.
            int positive = node.attributes.ContainsKey("positive") ? Convert.ToInt32(node.attributes["positive"]) : 0;
            // Only the exact lowercase "true" counts; "True" or "1" leave the item purchasable.
            bool unpurchasable = node.attributes.ContainsKey("unpurchasable") && node.attributes["unpurchasable"] == "true";

            StoreItem item;
            // A missing or unrecognised type builds a plain StoreItem.
            switch (node.attributes.ContainsKey("type") ? node.attributes["type"] : string.Empty)
            {
                case "household":
                    // Household items need a key. allowPlacement follows the same exact "true"
                    // rule, and maxAllowed defaults to 0.
                    item = new HouseholdStoreItem(catagory, subcatagory, uid, name, price, description, icon, positive, unpurchasable,
                                                  node.attributes["key"],
                                                  node.attributes.ContainsKey("allowPlacement") && node.attributes["allowPlacement"] == "true",
                                                  node.attributes.ContainsKey("maxAllowed") ? Convert.ToInt32(node.attributes["maxAllowed"]) : 0);
                    break;
                case "pet":
                    item = new StorePetItem(catagory, subcatagory, uid, name, price, description, icon, positive, unpurchasable,
                                            node.attributes["dataName"], node.attributes["petType"]);
                    break;
                case "wallpaper":
                    item = new StoreWallpaperItem(catagory, subcatagory, uid, name, price, description, icon,
                                                  node.attributes["wallpaperName"], node.attributes["wallType"], unpurchasable, positive);
                    break;
                case "clothing":
                    item = new StoreClothingItem(catagory, subcatagory, uid, name, price, description, icon, positive, unpurchasable,
                                                 node.attributes["clothingName"]);
                    break;
                case "grocery":
                    // units is parsed with Convert.ToInt32, which throws FormatException on text
                    // that is not a number.
                    item = new StoreGroceryItem(catagory, subcatagory, uid, name, price, description, icon, positive, unpurchasable,
                                                Convert.ToInt32(node.attributes["units"]));
                    break;
                default:
                    item = new StoreItem(catagory, subcatagory, uid, name, price, description, icon, positive, unpurchasable);
                    break;
            }

            _storeItems.Add(item);
            // The sum counts every item, unpurchasable ones included.
            _sumTotalOfPrices += price;
        }
    }

    /// <summary>
    /// Returns true once init has run, even if the XML held no items.
    /// </summary>
    public static bool IsDataReady()
    {
        return _storeItems != null;
    }

    /// <summary>
    /// A linear search that returns the first item with this uid, or null; the int uid is widened
    /// to long for the comparison.
    /// </summary>
    public static StoreItem findItemByUID(long i_uid)
    {
        foreach (StoreItem item in _storeItems)
        {
            if (item.uid == i_uid)
            {
                return item;
            }
        }
        return null;
    }
}
