// Stands in for EZGUI's UISlider: a value from 0 to 1. Setting Value does not call the delegates; a tap does
// (the host sets Value, then taps, to drag it).
using UnityEngine;

public class UISlider : AutoSpriteControlBase
{
    float m_value;

    public float Value
    {
        get { return m_value; }
        set { m_value = Mathf.Clamp01(value); }
    }
}
