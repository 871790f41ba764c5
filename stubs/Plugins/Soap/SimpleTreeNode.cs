// Stands in for the SOAP client library's SimpleTreeNode<T>: a node with a value, its parent and its children,
// the shape in which requests are built and replies come back (SimpleTree<DictionaryEntry>).
public class SimpleTreeNode<T>
{
    public SimpleTreeNode(T value)
    {
        Value = value;
        Children = new SimpleTreeNodeList<T>(this);
    }

    public T Value { get; set; }

    public SimpleTreeNode<T> Parent { get; internal set; }

    public SimpleTreeNodeList<T> Children { get; private set; }

    // Number of ancestors: 0 for the root.
    public int Depth
    {
        get
        {
            int depth = 0;
            for (SimpleTreeNode<T> node = Parent; node != null; node = node.Parent)
                depth++;
            return depth;
        }
    }

    public override string ToString()
    {
        return Value == null ? string.Empty : Value.ToString();
    }
}
