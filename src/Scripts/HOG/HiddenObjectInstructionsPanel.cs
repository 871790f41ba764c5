/*
 * Instructions panel for the hidden-object game: tapping play-now dismisses the panel and tells
 * the launcher to start the game, and every other button name goes to the base panel's dispatcher.
 */
using UnityEngine;
using System;

/// <summary>
/// Script that implements the instructions panel related logic.
/// </summary>
public class HiddenObjectInstructionsPanel : HiddenObjectBasePanel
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

		// Set to true once this class has handled the tap; only names left unhandled reach the
		// base dispatcher below.
		bool callBaseOnButtonPressed = false;

		string output = button.name.ToLower().Replace(@"button", String.Empty);
		switch(output)
		{
		case @"playnow":
			OnPlayNowButton();
			callBaseOnButtonPressed = true;
			break;
		default:
            break;
		}
		
		if (!callBaseOnButtonPressed)
		{
			base.ButtonPressed(ref ptr);
		}
    }

    private void OnPlayNowButton()
	{
		UIPanelManager.instance.Dismiss();
		HiddenObjectGameLauncher.instance.StartGameNow();
	}
}
