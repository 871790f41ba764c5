// Stands in for EZGUI's UIScrollList: holds list items made from a prefab under the list (a container item started
// as it is made), the selected item and a scroll position from 0 to 1. Selecting an item (DidSelect) calls the
// value-changed delegates.
using System.Collections.Generic;
using UnityEngine;

public class UIScrollList : MonoBehaviour, IUIObject
{
    protected List<IUIListObject> items = new List<IUIListObject>();

    float m_scrollPosition;
    IUIListObject m_selectedItem;
    List<EZValueChangedDelegate> m_changeDelegates;

    public int Count
    {
        get { return items.Count; }
    }

    public float ScrollPosition
    {
        get { return m_scrollPosition; }
    }

    // Setting it selects the item (null clears the selection); it does not call the delegates.
    public IUIListObject SelectedItem
    {
        get { return m_selectedItem; }
        set
        {
            if (m_selectedItem != null && m_selectedItem.gameObject != null)
            {
                m_selectedItem.selected = false;
            }
            m_selectedItem = value;
            if (m_selectedItem != null)
            {
                m_selectedItem.selected = true;
            }
        }
    }

    // Instantiates the prefab under the list and adds its list item at the end.
    public IUIListObject CreateItem(GameObject prefab)
    {
        if (prefab == null)
        {
            return null;
        }
        GameObject go = (GameObject)Instantiate(prefab);
        go.transform.parent = transform;
        go.transform.localPosition = Vector3.zero;
        IUIListObject item = null;
        foreach (Component c in go.GetComponents(typeof(MonoBehaviour)))
        {
            item = c as IUIListObject;
            if (item != null)
            {
                break;
            }
        }
        if (item == null)
        {
            Debug.LogError("UIScrollList " + name + ": prefab " + prefab.name + " has no list item");
            Destroy(go);
            return null;
        }
        item.SetList(this);
        items.Add(item);
        // as EZGUI's InsertItem measures the new item, a container item starts at once
        UIListItemContainer container = item as UIListItemContainer;
        if (container != null)
        {
            container.Start();
        }
        return item;
    }

    public IUIListObject GetItem(int index)
    {
        if (index < 0 || index >= items.Count)
        {
            return null;
        }
        return items[index];
    }

    public void ClearList(bool destroy)
    {
        SelectedItem = null;
        foreach (IUIListObject item in items)
        {
            if (destroy && item.gameObject != null)
            {
                Destroy(item.gameObject);
            }
        }
        items.Clear();
        m_scrollPosition = 0f;
    }

    public void ScrollListTo(float pos)
    {
        m_scrollPosition = Mathf.Clamp01(pos);
    }

    public void DidSelect(IUIListObject item)
    {
        SelectedItem = item;
        if (m_changeDelegates != null)
        {
            foreach (EZValueChangedDelegate del in m_changeDelegates.ToArray())
            {
                if (del != null)
                {
                    del(this);
                }
            }
        }
    }

    public void SetValueChangedDelegate(EZValueChangedDelegate del)
    {
        m_changeDelegates = new List<EZValueChangedDelegate>();
        if (del != null)
        {
            m_changeDelegates.Add(del);
        }
    }

    public void Hide(bool tf)
    {
        foreach (IUIListObject item in items)
        {
            item.Hide(tf);
        }
    }

    // Taps reach the items, not the list.
    public void OnInput(POINTER_INFO ptr)
    {
    }
}
