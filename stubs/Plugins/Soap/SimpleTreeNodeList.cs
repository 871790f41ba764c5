// Stands in for the SOAP client library's child list of a SimpleTreeNode<T>: Add(value) makes the child node.
using System.Collections.Generic;

public class SimpleTreeNodeList<T> : List<SimpleTreeNode<T>>
{
    readonly SimpleTreeNode<T> m_owner;

    internal SimpleTreeNodeList(SimpleTreeNode<T> owner)
    {
        m_owner = owner;
    }

    public SimpleTreeNode<T> Add(T value)
    {
        SimpleTreeNode<T> node = new SimpleTreeNode<T>(value);
        node.Parent = m_owner;
        Add(node);
        return node;
    }
}
