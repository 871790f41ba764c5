/*
 * Clothing menu panel. On Awake it looks up the scene's HouseGame component. A tap on an enabled
 * button named accessories, hairstyles or shirts, in any case, opens the clothing store screen for
 * that category. Redeem brings in code redemption, and edit dismisses the top panel and enters
 * house edit mode.
 */
using System;
using UnityEngine;

public class ClothingPanel : AFUIPanel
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
		case "accessories":
			// The button's own name is passed, not the lowercased one.
			OpenStoreScreen(theButt.name);
			break;
		case "hairstyles":
			OpenStoreScreen(theButt.name);
			break;
		case "shirts":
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
		UIPanelManager.instance.BringIn("StoreScreenClothing");
		StoreScreen ss = UIPanelManager.instance.CurrentPanel as StoreScreen; 
		// Init runs only when the panel made current by BringIn is a StoreScreen, and it passes
		// this panel's name.
		if (ss != null)
		{
			ss.Init(screenType, "ClothingPanel");
		}
	}
	
	protected void OpenRedeemCode()
	{
		EZGUIController.BringInCodeRedemption("ClothingPanel");
	}
	
	protected void EnterEditMode()
	{
		UIPanelManager.instance.Dismiss();
		houseGame.EnterEdit();
	}
	#endregion
}
