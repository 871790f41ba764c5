/*
 * Shared base for the hidden-object game's panels. On Awake it finds the game controller in the
 * scene once and exposes it to subclasses. Its tap dispatcher handles the play-again and quit
 * buttons for any names a subclass passes down. Quit goes through a NO/YES confirmation popup, and
 * the YES handler closes the panels and hands control back to the launcher to return to the house.
 */
using UnityEngine;
using System;

/// <summary>
/// Common HOG panel functionality for the panels related to the hidden object game controller.
/// </summary>
public class HiddenObjectBasePanel : AFUIPanel
{
	private HiddenObjectGameController _hogController;
	protected HiddenObjectGameController hogGameController { get { return _hogController; } }

    protected override void Awake()
    {
		base.Awake();
		// Reference the hidden object game controller automatically by AUTOMAGICALLY finding it
		// in the HOG scene hierarchy.
		if (_hogController == null)
		{
			// The lookup runs only when no controller is set yet. A missing object or component
			// leaves the field null and falls through to the error log below.
			GameObject hogObject = GameObject.Find(@"HiddenObjectGame");
			if (hogObject != null)
			{
				_hogController = hogObject.GetComponent<HiddenObjectGameController>();
			}
		}

		if (_hogController == null)
		{
			Debug.LogError("HiddenObjectGameController not set and not found.");
		}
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
            return;

		UIButton button = ptr.targetObj as UIButton;
        if (!button || !button.enabled)
            return;

		// Button names are lower-cased and every "button" substring is removed, so
		// "PlayAgainButton" becomes "playagain" and "QuitButton" becomes "quit"; any other name
		// falls to the empty default.
		string output = button.name.ToLower().Replace(@"button", String.Empty);
		print("HOG Base Panel is handling a button: " + output);
		switch(output)
		{
		case @"playagain":
			OnPlayAgainButton();
			break;
		case @"quit":
			OnQuitButton();
			break;
		default:
            break;
		}
    }

    private void OnPlayAgainButton()
	{
		// The current panel is dismissed before the controller restarts the game.
		UIPanelManager.instance.Dismiss();
		_hogController.RestartGame();
	}

	private void OnQuitButton()
	{
		string title = "CONFIRM";
		string message = "\n\n\nAre you sure you would like to return to your home?";	
		// The popup gets three slots matched by position: NO maps to CancelHandler, the middle
		// slot is empty with no handler, and YES maps to ConfirmQuitHandler.
		EZGUIController.AddPopup(
			title,
			message,
			new string[] { "NO", string.Empty, "YES", },
			new EZInputDelegate[] { new EZInputDelegate(CancelHandler), null, new EZInputDelegate(ConfirmQuitHandler), }
			);
	}
	
	private void ConfirmQuitHandler(ref POINTER_INFO ptr)
	{
        if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
            return;

        UIButton button = ptr.targetObj as UIButton;
        if (!button || !button.enabled)
            return;
		
		// The panel stack's current panel and the confirmation popup are both closed before the
		// launcher takes the player back to the house.
		UIPanelManager.instance.Dismiss();
        popupPanel.Dismiss();
		
		HiddenObjectGameLauncher.instance.HandleReturnToHouse();
	}
}
