// Stands in for the XMLParser library's XMLNodeList: only what the game's scripts call.
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A list of nodes in document order. Indexing past the end (e.g. [0] on an empty list) gives null.
/// </summary>
public class XMLNodeList : IEnumerable<XMLNode>
{
    private readonly List<XMLNode> _nodes = new List<XMLNode>();

    public int Count
    {
        get { return _nodes.Count; }
    }

    public XMLNode this[int index]
    {
        get
        {
            if (index < 0 || index >= _nodes.Count)
            {
                return null;
            }
            return _nodes[index];
        }
    }

    internal void Add(XMLNode node)
    {
        _nodes.Add(node);
    }

    public IEnumerator<XMLNode> GetEnumerator()
    {
        return _nodes.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return _nodes.GetEnumerator();
    }
}
