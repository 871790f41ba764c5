/*
 * Pause panel for the hidden-object game: resume dismisses the panel and resumes the game
 * controller, and all other taps go on to the base dispatcher.
 */
using UnityEngine;
using System;

/// <summary>
/// Script that implements the pause panel related logic.
/// </summary>
public class HiddenObjectPausePanel : HiddenObjectBasePanel
{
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
            return;

		UIButton button = ptr.targetObj as UIButton;
        if (!button || !button.enabled)
            return;

		bool callBaseOnButtonPressed = false;

		string output = button.name.ToLower().Replace(@"button", String.Empty);
		switch(output)
		{
		case @"resume":
			OnResumeButton();
			callBaseOnButtonPressed = true;
			break;
		// Quit is tracked as a mid-level quit with the scene name but is not marked handled, so
		// the base dispatcher still shows its confirmation popup.
		case @"quit":
			GATrackingSingleton.GenericEvent(TrackingEvent.HOG_GAME_QUIT_MID_LEVEL, HiddenObjectGameLauncher.instance.sceneName);
			break;
		default:
            break;
		}
		
		if (!callBaseOnButtonPressed)
		{
			base.ButtonPressed(ref ptr);
		}
    }

    private void OnResumeButton()
	{
		UIPanelManager.instance.Dismiss();
		hogGameController.ResumeGame();
	}
}
