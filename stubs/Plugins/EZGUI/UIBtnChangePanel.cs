// Stands in for EZGUI's UIBtnChangePanel: a button that, once tapped, brings in the panel named changeTo.
public class UIBtnChangePanel : UIButton
{
    // Name of the UIPanelManager's panel brought in by a tap; empty for none.
    public string changeTo = "";

    public override void OnInput(POINTER_INFO ptr)
    {
        bool tapped = controlIsEnabled && !IsHidden() && ptr.evt == POINTER_INFO.INPUT_EVENT.TAP;
        base.OnInput(ptr);
        if (tapped && !string.IsNullOrEmpty(changeTo) && UIPanelManager.instance != null)
        {
            UIPanelManager.instance.BringIn(changeTo);
        }
    }
}
