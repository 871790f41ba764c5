using System;
using System.Collections.Generic;

public static class XMLGiftCatalogProvider
{
	public static List<GiftItem> giftItems = new List<GiftItem>();

	// <gift uid rarity [price] [name] [description] [icon] [fbid]/>; name, description and price
	// fall back to the store item of the same uid, so the store catalogue is read first.
	public static void init(XMLNode i_xml)
	{
		giftItems = new List<GiftItem>();

		XPath path = new XPath();
		XMLNodeList nodes = path.parse(i_xml, "gift");

		foreach (XMLNode node in nodes)
		{
			long uid = Convert.ToInt64(node.attributes["uid"]);
			int rarity = Convert.ToInt32(node.attributes["rarity"]);
			int price = node.attributes.ContainsKey("price") ? Convert.ToInt32(node.attributes["price"]) : -1;
			string name = node.attributes.ContainsKey("name") ? node.attributes["name"] : null;
			string description = node.attributes.ContainsKey("description") ? node.attributes["description"] : null;
			StoreItem storeItem = XMLStoreItemProvider.findItemByUID(uid);
			string icon = node.attributes.ContainsKey("icon") ? node.attributes["icon"] : storeItem.iconName;
			string fbid = node.attributes.ContainsKey("fbid") ? node.attributes["fbid"] : null;

			giftItems.Add(new GiftItem(uid, rarity, price, name, description, icon, storeItem, fbid));
		}
	}
}
