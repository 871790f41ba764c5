/*
 * Shared base for the driving game's panels. Awake finds the DrivingGameController on the scene
 * object "DrivingGame" and exposes it to subclasses through a read-only property. The tap handler
 * serves play again, which dismisses the current panel and restarts the game, and quit, which asks
 * for confirmation in a popup before going back to the house. Subclasses check their own buttons
 * first and pass unmatched taps here.
 */
using System;
using UnityEngine;

public class DrivingBasePanel : AFUIPanel {
	
	private DrivingGameController _drivingGameController; 	
	protected DrivingGameController drivingGameController
	{
		get { return this._drivingGameController; }
	}
		
	protected override void Awake()
	{
		base.Awake();
		
		if (this._drivingGameController == null)
		{
			this._drivingGameController = GameObject.Find ("DrivingGame").GetComponent<DrivingGameController>();
		}
		
		
		if (this._drivingGameController == null)
		{
			Debug.LogError("DrivingGameController not set and not found.");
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
		{
			return;
		}
		UIButton btn = ptr.targetObj as UIButton;
		if (btn == null
		    || !btn.enabled)
		{
			return;
		}

		string buttonName = btn.name.ToLower().Replace("button", string.Empty);
		
		switch (buttonName)
		{
			case "playagain":
				OnPlayAgainButton();
				break;
			case "quit":
				OnQuitButton();
				break;
			default:
				break;
		}
	}
	
	private void OnPlayAgainButton()
	{
		UIPanelManager.instance.Dismiss();
		drivingGameController.RestartGame();
	}

	private void OnQuitButton()
	{
		string title = "CONFIRM";
		string body = "\n\n\nAre you sure you would like to return to your home?";
		// Labels and handlers pair by index: NO runs CancelHandler, the blank middle slot has no
		// handler, and YES runs ConfirmQuitHandler.
		EZGUIController.AddPopup (title, body, new string[] {"NO", string.Empty, "YES" }, new EZInputDelegate[]{ CancelHandler, null, ConfirmQuitHandler });
	}
	
	private void ConfirmQuitHandler(ref POINTER_INFO ptr)
	{
		if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
		{
			return;
		}
		UIButton btn = ptr.targetObj as UIButton;
		if (btn == null
		    || !btn.enabled)
		{
			return;
		}
		
		// Dismisses both the current panel and the popup before leaving.
		UIPanelManager.instance.Dismiss();
		popupPanel.Dismiss();
        DrivingGameLauncher.instance.HandleReturnToHouse();
    }
}
