// Stands in for EZGUI's UIListItem: a button held by a UIScrollList; a tap selects it in its list.
// selected and OnEnable are virtual (InboxListItem overrides them).
public class UIListItem : UIButton, IUIListObject
{
    bool m_selected;
    UIScrollList m_list;

    public virtual bool selected
    {
        get { return m_selected; }
        set { m_selected = value; }
    }

    protected virtual void OnEnable()
    {
    }

    public void SetList(UIScrollList list)
    {
        m_list = list;
    }

    public override void OnInput(POINTER_INFO ptr)
    {
        bool tapped = controlIsEnabled && !IsHidden() && ptr.evt == POINTER_INFO.INPUT_EVENT.TAP;
        base.OnInput(ptr);
        if (tapped && m_list != null)
        {
            m_list.DidSelect(this);
        }
    }
}
