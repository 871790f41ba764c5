// Stands in for the XMLParser library's XMLNode: only what the game's scripts call.
using System.Collections.Generic;

/// <summary>
/// One element (or the document node XMLReader.read returns): its attributes, its child elements and its text.
/// </summary>
public class XMLNode
{
    public Dictionary<string, string> attributes = new Dictionary<string, string>();
    public XMLNodeList children = new XMLNodeList();
    public string innerText = string.Empty;

    // The element's tag, matched by XPath.parse; empty for the document node.
    internal string tagName = string.Empty;
}
