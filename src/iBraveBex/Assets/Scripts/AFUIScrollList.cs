using System;

public class AFUIScrollList : UIScrollList
{
    // Reorders the items; GetItem(i) follows the new order.
    public void Sort(Comparison<IUIListObject> comparison)
    {
        items.Sort(comparison);
    }
}
