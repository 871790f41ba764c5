// Stands in for EZGUI's IUIListObject: an item held by a UIScrollList.
using UnityEngine;

public interface IUIListObject : IUIObject
{
    GameObject gameObject { get; }

    bool selected { get; set; }

    // Called by the list that holds the item.
    void SetList(UIScrollList list);
}
