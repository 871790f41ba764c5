/*
 * Pause menu for the driving game. Resume dismisses the panel and resumes the game. Quit logs a
 * tracking event and is then left unhandled, so the base panel handles it just like any other
 * button.
 */
#region

using System;
using UnityEngine;

#endregion

public class PauseDrivingPanel : DrivingBasePanel
{
    public PauseDrivingPanel()
    {
    }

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

    protected override void ButtonPressed(ref POINTER_INFO ptr)
    {
        if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
        {
            return;
        }

        var button = ptr.targetObj as UIButton;
        if (button == null || !button.enabled)
        {
            return;
        }

        var wasHandled = false;
        var buttonName = button.name.ToLower().Replace("button", String.Empty);
        switch (buttonName)
        {
            case "resume":
                OnResumeButton();
                wasHandled = true;
                break;
            // wasHandled stays false here, so the base ButtonPressed below runs for quit.
            case "quit":
                GATrackingSingleton.GenericEvent(TrackingEvent.DRIVING_GAME_QUIT_MID_LEVEL);
                // just fall out and treat as goto home
                break;
        }

        if (!wasHandled)
        {
            base.ButtonPressed(ref ptr);
        }
    }

    private void OnResumeButton()
    {
        UIPanelManager.instance.Dismiss();
        drivingGameController.ResumeGame();
    }
}
