/*
 * Parses <Positive> nodes into a new array exposed by allTypes. That array stays null until
 * initFromXML runs and is replaced on each call.
 */
using System;
using System.Collections.Generic;

public class PositiveEventType
{
    private static PositiveEventType[] _allTypes;

    public string[] requirements;
    public string benefit;
    public int value;
    public string title;
    public string description;

    public static PositiveEventType[] allTypes
    {
        get
        {
            return _allTypes;
        }
    }

    // <Positive benefit [value] [requirements="a,b"]><popUpTitle>text</popUpTitle><popUpDescription>text</popUpDescription></Positive>
    public static void initFromXML(XMLNodeList xml)
    {
        List<PositiveEventType> types = new List<PositiveEventType>();
        XPath xpath = new XPath();

        foreach (XMLNode node in xml)
        {
            PositiveEventType type = new PositiveEventType();
            type.benefit = node.attributes["benefit"];
            // Without a value attribute, value stays 0.
            if (node.attributes.ContainsKey("value"))
            {
                type.value = System.Convert.ToInt32(node.attributes["value"]);
            }
            // Missing or empty requirements give an empty array, so requirements is never null.
            if (node.attributes.ContainsKey("requirements") && node.attributes["requirements"] != string.Empty)
            {
                // "a,b" gives {"a","b"}; spaces around the commas are kept.
                type.requirements = node.attributes["requirements"].Split(',');
            }
            else
            {
                type.requirements = new string[0];
            }
            // The title and description come from the first matching child element.
            type.title = xpath.parse(node, "popUpTitle")[0].innerText;
            type.description = xpath.parse(node, "popUpDescription")[0].innerText;
            types.Add(type);
        }

        _allTypes = types.ToArray();
    }
}
