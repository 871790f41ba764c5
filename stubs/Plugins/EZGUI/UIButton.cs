// Stands in for EZGUI's UIButton: a tappable button with a text and a visual state.
public class UIButton : AutoSpriteControlBase
{
    // DISABLED is state 3, as HiddenObjectGameController's SetState(3) expects.
    public enum CONTROL_STATE
    {
        NORMAL,
        DISABLED = 3
    }

    int m_state;

    // Sets the look only, as in EZGUI: taps still arrive unless controlIsEnabled is false.
    public void SetState(int s)
    {
        m_state = s;
    }
}
