/*
 * Shows a gift picker for one friend and sends the chosen gift. The overload BringIn(recipient,
 * seeds) stores the recipient and seed count before the base bring-in; the plain BringIn only logs
 * an error. On the first bring-in the list gets four items, and the seed and non-seed gift
 * selections are built once on EZGUIController and reused. RefreshGiftBoxes then fills the items.
 * Tapping an item's send button checks the balance, locks further presses and sends the request.
 * GiftSentHandler charges the price on success, records tracking and quest events, posts a
 * Facebook request, unlocks and dismisses.
 */
using System;
using System.Collections.Generic;
using BrinoVia.WebServices.Enums;
using IFacebook.GraphApi;
using UnityEngine;
using Object = UnityEngine.Object;

public class SendGiftPanel : AFUIPanel
{
	/// <summary>
	/// Number of list items created and filled, and the default target count for SelectRandomGifts.
	/// </summary>
	private const int NUM_SEND_GIFTS = 4;

	#region constructor data
	[SerializeField] protected AFUIScrollList _giftList;
	[SerializeField] protected GameObject _giftListItemPrefab;

	[SerializeField] protected SpriteText _giftName;
	[SerializeField] protected SpriteText _giftDescription;
	#endregion

	#region local
	// connectors
	protected BraveBexFacebookConnector _fbConnector;

	/// <summary>
	/// Friend set by the latest BringIn call; the server send request is built for this user.
	/// </summary>
	private BraveBexFacebookUser _giftRecipient;
	/// <summary>
	/// How many of the four slots get seed gifts; it is read only by the first-time fill in
	/// OnBringIn.
	/// </summary>
	private int _includeSeeds;

	/// <summary>
	/// Set when a gift request goes out and cleared in GiftSentHandler, so taps in between are
	/// ignored and this panel has one request pending at a time.
	/// </summary>
	protected bool _sendingGiftIgnoreButtonPresses;

	/// <summary>
	/// Recipient copied at send time; GiftSentHandler addresses the Facebook request to this copy.
	/// </summary>
	private BraveBexFacebookUser _lastFriendGiftSentTo;
	#endregion

	/// <summary>
	/// Fields are set before base.BringIn so they are in place for anything the base bring-in
	/// sequence runs.
	/// </summary>
	public void BringIn(BraveBexFacebookUser i_giftRecipient, int i_includeSeeds = 0)
	{
		_giftRecipient = i_giftRecipient;
		_includeSeeds = i_includeSeeds;
		base.BringIn();
	}

	/// <summary>
	/// The panel needs a recipient, so this override only logs an error and never brings the panel
	/// in.
	/// </summary>
	public override void BringIn()
	{
		Debug.LogError("You can't bring this is using this, please use BringIn(BraveBexFacebookUser).");
	}

	public override void OnBringIn()
	{
		base.OnBringIn();

		// Items are built only once, so later bring-ins keep the same gifts and only reset the
		// selection and texts; a different seed count then has no effect.
		if (_giftList.Count == 0)
		{
			// create 4 gift items.
			for (int i = 0; i < NUM_SEND_GIFTS; ++i)
			{
				SendGiftListItem sli = _giftList.CreateItem(_giftListItemPrefab) as SendGiftListItem;
				sli.SetSendGiftButtonDelegate(SendGift);
			}

			// if we don't have the selection yet make it.
			if (EZGUIController.NonSeedGiftSelection == null || EZGUIController.NonSeedGiftSelection.Length == 0)
			{
				// get non seed items count.
				GiftItem[] items_nonseed = XMLGiftCatalogProvider.giftItems.FindAll(
						delegate(GiftItem a){ return !a.name.Contains("Seed");}).ToArray();

				// Randomize and pick out from that.
				items_nonseed = BraveBexUtils.RandomizeArray(items_nonseed);
				// Shuffling first changes which "always" items are taken when more than four
				// exist, and the order of the random pass.
				EZGUIController.NonSeedGiftSelection = SelectRandomGifts(items_nonseed);
			}

			// if we don't have the selection yet make it.
			if (EZGUIController.SeedGiftSelection == null || EZGUIController.SeedGiftSelection.Length == 0)
			{
				// get seed items count.
				GiftItem[] items_seed = XMLGiftCatalogProvider.giftItems.FindAll(
					delegate(GiftItem a){ return a.name.Contains("Seed");}).ToArray();

				// Randomize and pick out from that.
				items_seed = BraveBexUtils.RandomizeArray(items_seed);
				EZGUIController.SeedGiftSelection = SelectRandomGifts(items_seed);
			}

			// then fill the list.
			RefreshGiftBoxes(_includeSeeds);
		}

		// Every bring-in starts with nothing selected; the prompt replaces the cleared
		// description.
		_giftList.SelectedItem = null;
		ClearNameAndDescriptionText();
		if (_giftDescription != null)
			_giftDescription.Text = "Choose a gift to learn more about it and send it";		
	}

	public override void Init()
	{
		base.Init();

		if (_giftDescription != null)
			_giftDescription.Text = "Select a message\nto view its contents";
		// List selection changes update the name and description texts.
		_giftList.SetValueChangedDelegate(HandleListChanged);

		// The connector is looked up by scene path once and kept until Dispose clears it.
		if (_fbConnector == null)
		{
			_fbConnector = GameObject.Find("Data Model/BraveBexFacebookConnector").GetComponent<BraveBexFacebookConnector>();
		}
		if (_fbConnector == null)
		{
		    Debug.LogError("BraveBexFacebookConnector not found.");
		}
	}

	public override void Dispose()
	{
		_fbConnector = null;
		base.Dispose();
	}

	#region pointer delegates

	protected override void ButtonPressed(ref POINTER_INFO ptr)
	{
		if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
			return;

		UIButton theButt = ptr.targetObj as UIButton;

		if (theButt == null || !theButt.enabled)
			return;

		switch (theButt.name.ToLower())
		{
			case "donebutton":
				Dismiss();
				break;
			default:
				break;
		}
	}


	#endregion

	#region helper functions
	/// <summary>
	/// Fills the four items from the two stored selections, taking numSeeds seed gifts and the rest
	/// non-seed, then loads each icon prefab.
	/// </summary>
	private void RefreshGiftBoxes(int numSeeds)
	{
		if (_giftList.Count == 0)
		{
			Debug.LogWarning("Trying to RefreshGiftBoxes, but the giftlist has no items to refresh.");
			return;
		}

		_giftList.SelectedItem = null;

		// combine the select non-seed gift and seed gift lists
		int				size			= _giftList.Count;
		List<GiftItem>	selection_join	= new List<GiftItem>();

		// randomize the order of both selections
		EZGUIController.NonSeedGiftSelection = BraveBexUtils.RandomizeArray(EZGUIController.NonSeedGiftSelection);
		EZGUIController.SeedGiftSelection	 = BraveBexUtils.RandomizeArray(EZGUIController.SeedGiftSelection);

		// chose how many seeds vs. non-seeds we want to put in the gift list.
		for (int i = 0; i < size; ++i)
		{
			// Both arrays share index i. With numSeeds 1 and size 4 the picks are seed[0],
			// nonseed[1], nonseed[2], nonseed[3]. So each array is read up to the highest index
			// used, and non-seed entry 0 is skipped whenever numSeeds is above zero.
			if (i < numSeeds)
				selection_join.Add(EZGUIController.SeedGiftSelection[i]);
			else
				selection_join.Add(EZGUIController.NonSeedGiftSelection[i]);
		}

		// then shuffle the list so that all the seeds aren't on top :)
		BraveBexUtils.ShuffleList(selection_join);

		// set the data, then load the image
		GiftItem				sItem		= null;
		SendGiftListItem		sendItem	= null;
		
		// This loop counts to NUM_SEND_GIFTS while the join used the list Count; both are four
		// once OnBringIn has built the list.
		for (int i = 0; i < NUM_SEND_GIFTS; ++i)
		{
			sendItem	= _giftList.GetItem(i) as SendGiftListItem;
			sItem		= selection_join[i];

			sendItem.Init(sItem);
			
			// pull and set the picture
			string picture = sendItem.GiftIconName;
			// An empty icon name skips the picture; a name with no prefab under
			// Resources/StoreImagePrefabs only logs a message.
			if (picture != String.Empty)
			{
				GameObject g = Resources.Load("StoreImagePrefabs/" + picture) as GameObject;
				if (g != null)
				{
					sendItem.AttachGiftPicture(Instantiate(g) as GameObject);
				}
				else
				{
					Debug.Log("could not find picture prefab in RefreshGiftBoxes");
				}
			}		
		}
	}

	/// <summary>
	/// First takes every "always" item in catalog order. If still short, a second pass skips
	/// "always" and "never" items; common items always join, uncommon ones with chance 0.4 and rare
	/// ones with chance 0.2. Each pass stops at numToSelect, and the result can be shorter: a
	/// catalog of two rare items yields zero to two gifts.
	/// </summary>
	private GiftItem[ ] SelectRandomGifts(GiftItem[ ] catalog, int numToSelect = NUM_SEND_GIFTS)
	{
		List<GiftItem> giftList = new List<GiftItem>();

		foreach (GiftItem item in catalog)
	    {
			// first get the rarity 1 ones...
			if (item.rarity == eItemRarity.always)
			{
				giftList.Add(item);
			}

			// make sure we leave early if we don't need more.
			if (giftList.Count >= numToSelect)
				break;
		}

		if (giftList.Count < numToSelect)
		{
			float scratch;
			
			foreach (GiftItem item in catalog)
			{
				if (item.rarity == eItemRarity.always || item.rarity == eItemRarity.never) continue;
				
				// One random draw per item; common items ignore it.
				scratch = UnityEngine.Random.value;
				
				if (item.rarity == eItemRarity.common)				
					giftList.Add(item);
				else if (item.rarity == eItemRarity.uncommon && scratch < .4)
					giftList.Add(item);
				else if (item.rarity == eItemRarity.rare && scratch < .2)
					giftList.Add(item);
				// make sure we leave early if we don't need more.
				if (giftList.Count >= numToSelect)
					break;
			}
		}
		return giftList.ToArray();		
	}

	private void ClearNameAndDescriptionText()
	{
		if (_giftName != null)
			_giftName.Text = string.Empty;
		if (_giftDescription != null)
			_giftDescription.Text = string.Empty;
	}

	/// <summary>
	/// Clears both texts, then shows the selected item's name and description when an item is
	/// selected.
	/// </summary>
	private void HandleListChanged(IUIObject obj)
	{
		Debug.Log("HandlingListChanged");
		ClearNameAndDescriptionText();
		var sendGiftListItem = _giftList.SelectedItem as SendGiftListItem;
		
		if (sendGiftListItem != null)
		{
			if (_giftName != null)
				_giftName.Text = sendGiftListItem.GiftName;
			if (_giftDescription != null)
				_giftDescription.Text = sendGiftListItem.GiftDescription;
		}
	}
	#endregion

	/// <summary>
	/// Opens this panel by name through the panel manager; no recipient is set here.
	/// </summary>
	public void TempOpenPanelFromHUDButton()
	{
		UIPanelManager.instance.BringIn("SendGiftPanel");
	}

	#region list item delegate

	/// <summary>
	/// Only a tap counts, and only while no request is pending.
	/// </summary>
	protected void SendGift(ref POINTER_INFO ptr)
	{
		if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
			return;

		if (_sendingGiftIgnoreButtonPresses)
			return;

		// The tapped button is taken to be a direct child of the list item, so the component is
		// read from its parent.
		var sendGiftListItem = ptr.targetObj.transform.parent.gameObject.GetComponent<SendGiftListItem>();

		if (sendGiftListItem != null)
		{
			// SPEND AN EGG TEST CASE
			if (!globalDataModel.YourHousehold.CanAffordToSpend(sendGiftListItem.GiftPrice))
			{
				EZGUIController.AddPopup("Sorry", "You can't afford to send this item.  It costs: " + sendGiftListItem.GiftPrice + " but you only have: " +
				                         globalDataModel.YourHousehold.BankBalance);
			}
			else
			{
				_sendingGiftIgnoreButtonPresses = true;
				_lastFriendGiftSentTo = _giftRecipient;
				// Selecting the item records which gift is pending, because GiftSentHandler reads
				// its price and name back from SelectedItem.
				_giftList.SelectedItem = sendGiftListItem;
				// begin all the wire transaction junk now...
				globalDataModel.SendGift(globalDataModel.BuildSendGiftInput(sendGiftListItem.GetGiftForServer(), _giftRecipient), GiftSentHandler);
			}
		}
		else
		{
			Debug.LogError("target object in SendGift wasn't the correct type");
		}
	}

	/// <summary>
	/// On failure it shows the error text and code. In both cases the press lock clears and the top
	/// panel is dismissed.
	/// </summary>
	protected void GiftSentHandler(int errorVal)
	{
		if (errorVal == (int)eBraveBexError.eBraveBexErrorSuccess)
		{
			// succeeded, report it.
			SendGiftListItem sendGiftListItem = _giftList.SelectedItem as SendGiftListItem;
			// The price comes from SelectedItem, so the selection must stay unchanged between
			// SendGift and this callback.
			globalDataModel.YourHousehold.SpendMoney(sendGiftListItem.GiftPrice);

			// do a popup.
			EZGUIController.AddPopup("Send a Gift", "Your gift has been sent.");
			GATrackingSingleton.GenericEvent(TrackingEvent.FACEBOOK_GIFT_SENT);
			OCTrackingSingleton.GenericEvent(new string[] { TrackingEvent.OCE_COIN_SPENT, TrackingEvent.OCE_GAME_ACTION }, TrackingEvent.OCGA_GIFT_SENT, string.Empty, TrackingEvent.OCP_COIN_SPENT_VALUE, sendGiftListItem.GiftPrice);

			// send it back to the quest manager to handle gift quests.
			QuestManager.instance.HandleQuestRelatedAction((int)QuestManager.QuestRelatedActions.SendGift);

			// GA tracking for Gardening
			if (GardenPlotManager.Instance.IsStoreItemAGarden(sendGiftListItem.GetStoreItem()))
				GATrackingSingleton.GenericEvent(TrackingEvent.GARDENING_SEND_SEED);
			// and send the request.
			if (_fbConnector != null)
			{
				// The Facebook request is sent only when Init found a connector; the money is
				// already spent either way.
				BraveBexFacebookUser you = _fbConnector.You;
				_fbConnector.SendRequest
					("Send Gift", "Hey!  Your friend " + you.first_name + " " + you.last_name + " sent you a " + sendGiftListItem.GiftName + " from iBRAVEBEX.  Go to http://www.iamfam.example to try it out!", _lastFriendGiftSentTo.uidStr, sendGiftListItem.GiftItemFBID);
			}
		}
		else
		{
			// failed, report it.
			EZGUIController.AddPopup("Oops", "There was a problem sending your gift.\n The " + eBraveBexErrorLookup.eBraveBexErrorToString((eBraveBexError) errorVal) + ".  ErrorCode: " + errorVal);
		}
		_sendingGiftIgnoreButtonPresses = false;

		// go away!
		UIPanelManager.instance.Dismiss();
	}
	#endregion
}
