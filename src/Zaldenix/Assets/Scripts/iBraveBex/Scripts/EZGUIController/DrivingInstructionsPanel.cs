/*
 * Driving instructions panel: the play-now button closes it and brings in the destination panel,
 * and any other tap goes to DrivingBasePanel.
 */
using System;
using UnityEngine;

public class DrivingInstructionsPanel : DrivingBasePanel 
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
		{
			return;
		}
		
		UIButton btn = ptr.targetObj as UIButton;
		if (btn == null
		    || !btn.enabled)
		{
			return;
		}
	
		bool buttonHit = false;

		string buttonName = btn.name.ToLower().Replace("button", string.Empty);
		
		switch (buttonName)
		{
			case "playnow":
				OnPlayNowButton();
				buttonHit = true;
				break;
			default:
				break;
		}
		
		if(!buttonHit)
		{
			base.ButtonPressed(ref ptr);
		}
	}
	
	private void OnPlayNowButton()
	{
		UIPanelManager.instance.Dismiss();
		// Opened by name, so UIPanelManager must know a panel under exactly this name.
		UIPanelManager.instance.BringIn("ChooseDrivingDestinationPanel");
	}
}
