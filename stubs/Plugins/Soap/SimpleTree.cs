// Stands in for the SOAP client library's SimpleTree<T>: the root node of a tree (Root is the tree itself).
public class SimpleTree<T> : SimpleTreeNode<T>
{
    public SimpleTree() : base(default(T))
    {
    }

    public SimpleTree(T rootValue) : base(rootValue)
    {
    }

    public SimpleTreeNode<T> Root
    {
        get { return this; }
    }
}
