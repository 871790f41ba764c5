// Stands in for EZGUI's UIStateToggleBtn: a button cycling through named states; a tap advances the state
// before the delegates run (ClothesRack's delegate steps it back).
public class UIStateToggleBtn : AutoSpriteControlBase
{
    public string[] states = new string[] { "On", "Off" };

    int m_curState;

    public int StateNum
    {
        get { return m_curState; }
    }

    public string StateName
    {
        get { return states != null && m_curState < states.Length ? states[m_curState] : ""; }
    }

    public void SetToggleState(int s)
    {
        int count = states != null && states.Length > 0 ? states.Length : 1;
        m_curState = ((s % count) + count) % count;
    }

    public override void OnInput(POINTER_INFO ptr)
    {
        if (controlIsEnabled && !IsHidden() && ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            SetToggleState(m_curState + 1);
        }
        base.OnInput(ptr);
    }
}
