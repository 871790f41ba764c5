// Stands in for EZGUI's UIProgressBar: shows a value from 0 to 1.
using UnityEngine;

public class UIProgressBar : AutoSpriteControlBase
{
    float m_value;

    public float Value
    {
        get { return m_value; }
        set { m_value = Mathf.Clamp01(value); }
    }
}
