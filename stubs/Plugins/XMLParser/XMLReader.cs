// Stands in for the XMLParser library's XMLReader: only what the game's scripts call. Parsing is System.Xml's.
// read returns the document node (no tag, no attributes) whose children hold the root element, so
// XPath.parse(read(text), tag) finds every element with that tag, the root element included.
using System.Xml;
using UnityEngine;

public class XMLReader
{
    /// <summary>
    /// Parses the text; null (with an error logged) when it is not well-formed XML.
    /// </summary>
    public XMLNode read(string xml)
    {
        if (string.IsNullOrEmpty(xml))
        {
            Debug.LogError("XMLReader: no XML text to read");
            return null;
        }

        XmlDocument document = new XmlDocument();
        try
        {
            document.LoadXml(xml);
        }
        catch (XmlException e)
        {
            Debug.LogError("XMLReader: " + e.Message);
            return null;
        }

        XMLNode documentNode = new XMLNode();
        documentNode.innerText = document.InnerText;
        AddChildren(document, documentNode);
        return documentNode;
    }

    private static void AddChildren(XmlNode from, XMLNode to)
    {
        foreach (XmlNode child in from.ChildNodes)
        {
            XmlElement element = child as XmlElement;
            if (element == null)
            {
                continue;
            }

            XMLNode node = new XMLNode();
            node.tagName = element.Name;
            node.innerText = element.InnerText;
            foreach (XmlAttribute attribute in element.Attributes)
            {
                node.attributes[attribute.Name] = attribute.Value;
            }
            AddChildren(element, node);
            to.children.Add(node);
        }
    }
}
