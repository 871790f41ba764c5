/*
 * Lets the player type a redemption code and request the item through globalDataModel. The text
 * field's starting text acts as a placeholder: focus clears it, committing an empty field restores
 * it, and each edit turns the redeem button on only for real text and cuts the text to 30
 * characters. ItemRedeemedHandler receives the result and either grants the item, by placing it in
 * the house or equipping it, or shows a popup for the error.
 */
using UnityEngine;
using BrinoVia.WebServices.Enums;

public class CodeRedemptionPanel : AFUIPanel {
	#region Export variables
	[SerializeField]
	protected UITextField			codeEntryTextField;
	[SerializeField]
	protected UIButton			redeemButton;
	#endregion
	#region Private variables
	private string				    _pendingRequestItemName;
    /// <summary>
    /// Found by the scene object name "HouseGame" in Awake when not already set; only the success
    /// path of ItemRedeemedHandler uses it.
    /// </summary>
    private HouseGame               houseGame;
    #endregion
    #region Protected variables
    /// <summary>
    /// Captured in Init before any edit, so it holds the field's text as authored; later checks
    /// treat a field equal to it as holding no code.
    /// </summary>
    protected string                _originalCodeEntryText;
	#endregion

    #region Event Handling/Initialization

    protected override void Awake()
    {
        base.Awake();
        if (houseGame == null)
        {
            GameObject hg = GameObject.Find("HouseGame");
            if (hg != null)
            {
                houseGame = hg.GetComponent<HouseGame>();
            }
        }
        if (houseGame == null)
        {
            Debug.LogWarning("HouseGame not set and not found.");
        }
    }

    public override void Init ()
    {
        base.Init ();
        _originalCodeEntryText = codeEntryTextField.Text;
        // Value changes and input events both route to CodeChanged, so the redeem button tracks
        // the text however it changes.
        codeEntryTextField.AddValueChangedDelegate(OnCodeValueChange);
        codeEntryTextField.AddInputDelegate(OnCodeEntryChange);
        codeEntryTextField.AddFocusDelegate(OnCodeEntryFocus);
        // Committing on lost focus makes OnCodeEntryCommit run when the player taps away, which
        // restores the placeholder if the field was left empty.
        codeEntryTextField.commitOnLostFocus = true;
        codeEntryTextField.AddCommitDelegate(OnCodeEntryCommit);
        // Starts disabled because the field holds only the placeholder.
        SetRedeemButtonEnabled(false);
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

        switch (btn.name.ToLower())
        {
            case "donebutton":
                Done();
                break;
			case "redeembutton":
				RedeemCode();
				break;

			default:
				break;
        }
    }
    #endregion

    #region Event Handlers

    protected void Done()
    {
        EZGUIController.DismissCodeRedemption(true);
    }

	protected void RedeemCode()
	{

        string code = codeEntryTextField.Text;

		#region DEBUG_CODE
		bool bypassWebCheck = false;
		if (!bypassWebCheck)
		{
			Debug.Log("Redeem Code: " + code);
			// The outcome arrives later in ItemRedeemedHandler as an error value and an item id.
			globalDataModel.RedeemItemCode(code, new RedeemItemCodeCallback(ItemRedeemedHandler));
		}
        #endregion
	}
    #endregion
	
	#region Helper Functions

	private void ItemRemovedHandler(int errorVal)
	{
		string title = string.Empty;
		string body = string.Empty;
	
		if (errorVal == (int)eBraveBexError.eBraveBexErrorSuccess)//no error
		{
			title = "Removed";
			body = "\n\nYou successfully removed " + _pendingRequestItemName + ".";
			EZGUIController.AddPopup(title, body);
		}
		else
		{
			title = "Oops";
			body = "\n\nThat didn't work out.\n(Code: " + errorVal + ")";
			EZGUIController.AddPopup(title, body);
			
			Debug.Log("Error: itemRemovedHandler... Error was: " + eBraveBexErrorLookup.eBraveBexErrorToString((eBraveBexError)errorVal)
			                    + "  Code: " + errorVal);
		}
	}	
	
	/// <summary>
	/// On success, a household item that allows placement is wrapped as an equipped item, given
	/// zeroCost and handed to houseGame. An id with no household item, or one that can't be placed,
	/// goes to PurchaseController to equip instead. Both routes then show the congratulation popup
	/// and dismiss this panel.
	/// </summary>
	private void ItemRedeemedHandler(int errorVal, long itemId)
	{
		string title = string.Empty;
		string body = string.Empty;
	
		if (errorVal == (int)eBraveBexError.eBraveBexErrorSuccess)//no error
		{
            HouseholdItem householdItem = HouseholdItemManager.getHouseholdItemByID(itemId);
            EquippedHouseholdItem item = householdItem != null ? EquippedHouseholdItem.CreateFromHouseholdItem(householdItem) : null;
            if (item != null && item.allowPlacement)
            {
                item.zeroCost = true;
                houseGame.BuyPlaceableItem(item);
            }
            else
            {
                PurchaseController.instance.equipItem(itemId);
            }
			ShowRedeemPopup(itemId);
			EZGUIController.DismissCodeRedemption(false);
		}
		else if (errorVal == (int)eBraveBexError.eBraveBexErrorInvalidCode)
		{
			title = "Oops";
			body = "\n\nYou have entered an invalid redemption code.";
			EZGUIController.AddPopup(title, body);
		}
		else if(errorVal == (int)eBraveBexError.eBraveBexErrorCodeAlreadyUsed)
		{
			title = "Sorry";
			body = "\n\nYou have already used this code, or already have the item.";
			EZGUIController.AddPopup(title, body);
		}
		else if(errorVal == (int)eBraveBexError.eBraveBexErrorSessionExpired || errorVal == (int)eBraveBexError.eBraveBexErrorSessionInvalid)
		{	
			// Both session errors get the same popup, whose single button calls
			// globalDataModel.StartOver.
			EZGUIController.AddPopup("Session Expired", 
			                         "You either timed out\n" +
			                         "or you logged in somewhere else.\n\n" +
			                         "You may only run one instance\n" +
			                         "of iBraveBex at a time across all platforms.\n\n" +
			                         "Please log in again.",
			                        new string[]{"Log In"}, 
			                        new EZInputDelegate[]{globalDataModel.StartOver});
		}
		else
		{
			EZGUIController.AddPopup("Oops", "\n\nThat didn't work out.\n(Code: " + errorVal + ")");
			Debug.Log("Error: itemRedeemedHandler... Error was: " + eBraveBexErrorLookup.eBraveBexErrorToString((eBraveBexError)errorVal)
			                    + "  Code: " + errorVal);
		}

	}
	
	private void ShowRedeemPopup(long redeemedItemID)
	{
		string title = "Congratulations!";
		
		string body = "\n\nYour code has been redeemed for your gift.";
		
		EZGUIController.AddPopup(title,body);
	}

	void HandleItemEquipped()
	{
	}	

	
	/// <summary>
	/// Sets both the input flag and the visual state, so the button never looks enabled while
	/// ignoring taps, or the reverse.
	/// </summary>
	private void SetRedeemButtonEnabled(bool enabled)
	{
		if(enabled)
		{
			redeemButton.controlIsEnabled = true;
			redeemButton.SetState((int)UIButton.CONTROL_STATE.NORMAL);
		}
		else
		{
			redeemButton.controlIsEnabled = false;
			redeemButton.SetState((int)UIButton.CONTROL_STATE.DISABLED);
		}
	}
	
	private void OnCodeEntryFocus(UITextField field)
	{
		if (codeEntryTextField.Text == _originalCodeEntryText)
		{
			codeEntryTextField.Text = string.Empty;
		}
	}

	private void OnCodeValueChange(IUIObject obj)
	{
		CodeChanged();
	}
	
	private void OnCodeEntryChange(ref POINTER_INFO ptr)
	{
		CodeChanged();
	}
	
	private void CodeChanged()
	{
		// Empty text and unchanged placeholder text both count as no code.
		if(codeEntryTextField.Text == string.Empty || codeEntryTextField.Text == _originalCodeEntryText)
		{
			SetRedeemButtonEnabled(false);
		}
		else
		{
			SetRedeemButtonEnabled(true);
		}
		
		// Runs after the enable check; text over 30 characters is cut to its first 30, which stays
		// non-empty, so the button stays enabled.
		if (codeEntryTextField.Text.Length > 30)
        {
			codeEntryTextField.Text = codeEntryTextField.Text.Substring(0, 30);
        }
	}

	
	private void OnCodeEntryCommit(IKeyFocusable control)
	{
		if(codeEntryTextField.Text == string.Empty)
		{
			codeEntryTextField.Text= _originalCodeEntryText;
		}
	}
	
	#endregion
}
