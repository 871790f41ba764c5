/*
 * Instructions panel for the attic game. It handles play-now itself, dismissing the panel and
 * calling AtticGameLauncher.StartGameNow. Every other tap is passed to AtticBasePanel, which keeps
 * play-again and quit working.
 */
using UnityEngine;




public class AtticInstructionsPanel : AtticBasePanel
{
    #region Virtual




    public override void Init()
    {
        base.Init();
    }
    public override void OnBringIn()
    {
        base.OnBringIn();
    }
    public override void OnDismiss()
    {
        base.OnDismiss();
    }
    #endregion

    #region Menu Controls
    protected override void ButtonPressed(ref POINTER_INFO ptr)
    {
        if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
        {
            return;
        }

        UIButton button = ptr.targetObj as UIButton;
        if (button == null || button.enabled == false)
        {
            return;
        }
        // Set only by play-now; any other name leaves it false and goes to the base handler.
        bool accepted = false;

        string buttonName = button.name.ToLower().Replace("button", string.Empty);
        switch (buttonName)
        {
            case "playnow":
                {
                    OnPlayNowButton();
                    accepted = true;
                    break;
                }
            default:
                {
                    break;
                }
        }

        if (!accepted)
        {
            base.ButtonPressed(ref ptr);
        }
    }

    private void OnPlayNowButton()
    {
        // Dismissed first, so the panel is closed before the game starts.
        UIPanelManager.instance.Dismiss();
        AtticGameLauncher.instance.StartGameNow();
    }
    #endregion

}
