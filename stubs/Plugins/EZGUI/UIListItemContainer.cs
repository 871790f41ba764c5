// Stands in for EZGUI's UIListItemContainer: a list item made of child controls and labels, gathered at Start
// (and by AddChild) so Hide reaches them all. The members the game's QuestListItemContainer and FBFriendBox
// override are virtual.
using System.Collections.Generic;
using UnityEngine;

public class UIListItemContainer : MonoBehaviour, IUIListObject
{
    // The container's own label, if it has one.
    public SpriteText spriteText;

    protected List<IUIObject> uiObjs = new List<IUIObject>();
    protected List<SpriteText> textObjs = new List<SpriteText>();
    protected bool m_started;

    bool m_selected;
    UIScrollList m_list;

    public virtual bool selected
    {
        get { return m_selected; }
        set { m_selected = value; }
    }

    public virtual void Start()
    {
        if (m_started)
        {
            return;
        }
        m_started = true;
        if (spriteText == null)
        {
            spriteText = GetComponent<SpriteText>();
        }
        AddChild(gameObject);
    }

    public virtual void OnEnable()
    {
    }

    public virtual void OnDestroy()
    {
    }

    // Nothing of its own to do: subclasses act on a tap (QuestListItemContainer selects itself in its list).
    public virtual void OnInput(POINTER_INFO ptr)
    {
    }

    public virtual void Hide(bool tf)
    {
        for (int i = 0; i < uiObjs.Count; ++i)
        {
            uiObjs[i].Hide(tf);
        }
        for (int i = 0; i < textObjs.Count; ++i)
        {
            textObjs[i].Hide(tf);
        }
        if (spriteText != null)
        {
            spriteText.Hide(tf);
        }
    }

    // Adds the controls and labels of go and its children (active or not) to the container's.
    public void AddChild(GameObject go)
    {
        foreach (MonoBehaviour mb in go.GetComponentsInChildren<MonoBehaviour>(true))
        {
            if (mb == this)
            {
                continue;
            }
            IUIObject obj = mb as IUIObject;
            if (obj != null && !uiObjs.Contains(obj))
            {
                uiObjs.Add(obj);
            }
            SpriteText label = mb as SpriteText;
            if (label != null && label != spriteText && !textObjs.Contains(label))
            {
                textObjs.Add(label);
            }
        }
    }

    public UIScrollList GetScrollList()
    {
        return m_list;
    }

    public void SetList(UIScrollList list)
    {
        m_list = list;
    }
}
