/*
 * Pause panel for the appraisal game. Resume dismisses the panel and calls ResumeGame on the
 * controller found by AppraisalBasePanel. Quit and any other button fall through to the base
 * handler.
 */
using UnityEngine;




public class AppraisalPausePanel : AppraisalBasePanel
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
        // False except for resume, so quit and unknown names still reach the base handler.
        bool accepted = false;

        string buttonName = button.name.ToLower().Replace("button", string.Empty);
        switch (buttonName)
        {
            case "resume":
                {
                    OnResumeButton();
                    accepted = true;
                    break;
                }
            case "quit":
                {
                    // This only records the tracking event. Accepted stays false, so the base
                    // handler below still shows the quit confirmation popup.
                    GATrackingSingleton.GenericEvent(TrackingEvent.APPRAISAL_GAME_QUIT_MID_LEVEL);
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

    private void OnResumeButton()
    {
        UIPanelManager.instance.Dismiss();
        // Uses the controller resolved in AppraisalBasePanel.Awake.
        appraisalGameController.ResumeGame();
    }
    #endregion

}
