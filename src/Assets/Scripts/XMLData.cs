/*
 * Static lookup tables for the house. init rebuilds two of them from XML: household item
 * definitions by name, and floor types by material name. The staticItems list is not touched by
 * init; the finders below search it. GetHitItemsName in BraveBexUtils relies on houseHoldItems
 * holding the definition names once init has run.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class XMLData
{
	public static Dictionary<string, HouseholdItemDefinition> houseHoldItems = new Dictionary<string, HouseholdItemDefinition>();
	public static Dictionary<string, int> floorAndDirtTypes = new Dictionary<string, int>();
	public static List<StaticItem> staticItems = new List<StaticItem>();

	// <definition name uid [key] [moveEnabled] [clickEnabled] [clickAction] [hoverEnabled] [charOrientation]
	//             [tooltip] [allowMultiple] [disaster="name:name"]/>  (booleans "true")
	// <floorType name="<material>" type="1 indoor | 2 outdoor"/>
	public static void init(XMLNode i_xml)
	{
		houseHoldItems = new Dictionary<string, HouseholdItemDefinition>();
		floorAndDirtTypes = new Dictionary<string, int>();

		XPath path = new XPath();
		foreach (XMLNode node in path.parse(i_xml, "definition"))
		{
			HouseholdItemDefinition def = new HouseholdItemDefinition();
			def.name = node.attributes["name"];
			def.uid = Convert.ToInt32(node.attributes["uid"]);
			// key falls back to the definition's name when the attribute is absent.
			def.key = node.attributes.ContainsKey("key") ? node.attributes["key"] : def.name;
			// Flags are true only for the exact string "true".
			def.moveEnabled = node.attributes.ContainsKey("moveEnabled") && node.attributes["moveEnabled"] == "true";
			def.clickEnabled = node.attributes.ContainsKey("clickEnabled") && node.attributes["clickEnabled"] == "true";
			def.hoverEnabled = node.attributes.ContainsKey("hoverEnabled") && node.attributes["hoverEnabled"] == "true";
			def.allowMultiple = node.attributes.ContainsKey("allowMultiple") && node.attributes["allowMultiple"] == "true";
			if (node.attributes.ContainsKey("clickAction"))
				def.clickAction = node.attributes["clickAction"];
			if (node.attributes.ContainsKey("charOrientation"))
				def.charOrientation = Convert.ToInt32(node.attributes["charOrientation"]);
			if (node.attributes.ContainsKey("tooltip"))
				def.tooltip = node.attributes["tooltip"];
			if (node.attributes.ContainsKey("disaster"))
				def.disaster = node.attributes["disaster"];
			// A later definition with the same name replaces the earlier one rather than throwing.
			houseHoldItems[def.name] = def;
		}

		foreach (XMLNode node in path.parse(i_xml, "floorType"))
		{
			floorAndDirtTypes[node.attributes["name"]] = Convert.ToInt32(node.attributes["type"]);
		}
	}

	public static List<StaticItem> GetAllObjectsWithIdString(string i_idPart)
	{
		// This is a substring match, so "garden" finds every id containing it; no match gives an
		// empty list.
		return staticItems.FindAll(delegate(StaticItem item) { return item.ID.Contains(i_idPart); });
	}

	public static StaticItem GetStaticItemByName(string i_definition)
	{
		// Returns the first exact match, or null.
		return staticItems.Find(delegate(StaticItem item) { return item.Definition == i_definition; });
	}

	public static StaticItem GetStaticItemByInstance(int i_instanceId)
	{
		// Skips entries whose gameObject is null or destroyed, since Unity's null check treats
		// destroyed objects as null.
		return staticItems.Find(delegate(StaticItem item) { return item.gameObject != null && item.gameObject.GetInstanceID() == i_instanceId; });
	}
}
