// Stands in for the XMLParser library's XPath: only what the game's scripts call.
/// <summary>
/// parse(from, tag) gives every element named tag anywhere below from (not from itself), in document order.
/// </summary>
public class XPath
{
    public XMLNodeList parse(XMLNode from, string tagName)
    {
        XMLNodeList found = new XMLNodeList();
        if (from != null)
        {
            Collect(from, tagName, found);
        }
        return found;
    }

    private static void Collect(XMLNode from, string tagName, XMLNodeList found)
    {
        foreach (XMLNode child in from.children)
        {
            if (child.tagName == tagName)
            {
                found.Add(child);
            }
            Collect(child, tagName, found);
        }
    }
}
