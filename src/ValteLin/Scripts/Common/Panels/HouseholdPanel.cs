/*
 * Household menu panel. On Awake it finds the scene's HouseGame component. A tap on an enabled
 * button named electronics, appliances, furniture, outdoor, vehicles, pets or wallpaper, in any
 * case, opens the general store screen for that category. Redeem brings in code redemption with
 * this panel's name, and edit dismisses the top panel and enters house edit mode.
 */
using System;
using UnityEngine;

public class HouseholdPanel : AFUIPanel
{
	private HouseGame houseGame = null;
	
	protected override void Awake()
	{
		base.Awake();
		
		if (houseGame == null)
		{
			GameObject lookForHouse = GameObject.Find("HouseGame");
			if (lookForHouse != null)
			{
				houseGame = lookForHouse.GetComponent<HouseGame>();
			}
		}
		if (houseGame == null)
		{
			Debug.LogWarning("HouseGame not set and not found.");
		}
	}
	
	#region overrides
	protected override void ButtonPressed(ref POINTER_INFO ptr)
	{
		if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
			return;
		
		UIButton theButt = ptr.targetObj as UIButton;
		
		if (theButt == null || !theButt.enabled)
			return;
		
		switch (theButt.name.ToLower())
		{
		case "electronics":
			OpenStoreScreen(theButt.name);
			break;
		case "appliances":
			OpenStoreScreen(theButt.name);
			break;
		case "furniture":
			OpenStoreScreen(theButt.name);
			break;
		case "outdoor":
			OpenStoreScreen(theButt.name);
			break;
		case "vehicles":
			OpenStoreScreen(theButt.name);
			break;
		case "pets":
			OpenStoreScreen(theButt.name);
			break;
		case "wallpaper":
			OpenStoreScreen(theButt.name);
			break;
		case "edit":
			EnterEditMode();
			break;
		case "redeem":
			OpenRedeemCode();
			break;
		default:
			break;
		}
	}
	#endregion
	
	#region helper functions
	protected void OpenStoreScreen(string screenType)
	{
		UIPanelManager.instance.BringIn("StoreScreen");
		// Init runs only when the panel made current by BringIn is a StoreScreen. It gets the
		// button's own name as the category and this panel's name as its second argument.
		StoreScreen ss = UIPanelManager.instance.CurrentPanel as StoreScreen; 
		if (ss != null)
		{
			ss.Init(screenType, "HouseholdPanel");
		}
	}
	
	protected void OpenRedeemCode()
	{
		EZGUIController.BringInCodeRedemption("HouseholdPanel");
	}
	
	protected void EnterEditMode()
	{
		// The top panel is dismissed before edit mode starts.
		UIPanelManager.instance.Dismiss();
		houseGame.EnterEdit();
	}
	#endregion
}
