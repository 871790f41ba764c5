// Stands in for EZGUI's UIRadioBtn: a tap turns it on and turns off the radio buttons beside it (same parent).
using UnityEngine;

public class UIRadioBtn : AutoSpriteControlBase
{
    bool m_value;

    public bool Value
    {
        get { return m_value; }
        set
        {
            m_value = value;
            if (value && transform.parent != null)
            {
                foreach (Transform sibling in transform.parent)
                {
                    UIRadioBtn other = sibling.GetComponent<UIRadioBtn>();
                    if (other != null && other != this)
                    {
                        other.m_value = false;
                    }
                }
            }
        }
    }

    public override void OnInput(POINTER_INFO ptr)
    {
        if (controlIsEnabled && !IsHidden() && ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            Value = true;
        }
        base.OnInput(ptr);
    }
}
