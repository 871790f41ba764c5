/*
 * Each time the panel is brought in, the messages are fetched again and the list is rebuilt from
 * those with routing status above zero. Accept reads data token 0: MARRIAGE leads through a popup
 * of candidate children to a MarriageInput sent to the server, and any other value counts as a
 * gift. MarkRead ends both paths, but for a marriage only after the server answers 0.
 */
using UnityEngine;
using System.Collections.Generic;
using BrinoVia.WebServices.InputObjects;
using BrinoVia.WebServices.ReturnObjects;
using BrinoVia.WebServices.ReturnObjects.Structs;

// The messages friends sent: a row each with its title; the selected one's title and description show below.
// Accept takes a gift into the household, or answers a marriage proposal with one of the grown children, and marks
// the message read so it leaves the inbox.
public class InboxPanel : AFUIPanel
{
	[SerializeField]
	protected UIScrollList _messageList;
	[SerializeField]
	protected GameObject _inboxListItemPrefab;
	[SerializeField]
	protected SpriteText _titleText;
	[SerializeField]
	protected SpriteText _descriptionText;

	private InboxListItem _proposal;

	public override void Init()
	{
		base.Init();
		_messageList.SetValueChangedDelegate(MessageSelected);
	}

	public override void OnBringIn()
	{
		base.OnBringIn();
		globalDataModel.GetMessages(ShowMessages);
	}

	private void ShowMessages(MessagesReturn i_messages)
	{
		_messageList.ClearList(true);
		_titleText.Text = string.Empty;
		_descriptionText.Text = "Select a message\nto view its contents";

		for (int i = 0; i < i_messages.Messages.Length; i++)
		{
			// Status 0 is what MarkRead sets, so read messages get no row.
			if (i_messages.Messages[i].Routing.Status > 0)
			{
				InboxListItem item = (InboxListItem)_messageList.CreateItem(_inboxListItemPrefab);
				// Row parity comes from the list's Count rather than from i, so skipped read
				// messages do not break the alternation.
				item.Init(i_messages.MessageIDs[i], i_messages.Messages[i], _messageList.Count % 2 == 0);
			}
		}
	}

	private void MessageSelected(IUIObject obj)
	{
		InboxListItem item = _messageList.SelectedItem as InboxListItem;
		if (item != null)
		{
			_titleText.Text = item.MessageTitle;
			_descriptionText.Text = item.MessageDescription;
		}
	}

	// the accept button's
	public void AcceptPressed()
	{
		InboxListItem item = _messageList.SelectedItem as InboxListItem;
		if (item == null)
			return;

		// For a marriage message, token 1 is the proposing child's name, which ChildChosen sends.
		if (item.GetDataToken(0) == "MARRIAGE")
			ChooseChildToMarry(item);
		else
			AcceptGift(item);
	}

	private void AcceptGift(InboxListItem i_item)
	{
		// A grocery gift adds its units to the matching stock, and a subcatagory other than Food,
		// PetFood or Vitamins adds nothing. Any other uid above 0 is equipped, and an ItemID of 0
		// or below is only marked read.
		StoreGroceryItem grocery = XMLStoreItemProvider.findItemByUID(i_item.ItemID) as StoreGroceryItem;
		if (grocery != null)
		{
			switch (grocery.subcatagory)
			{
				case "Food":
					globalDataModel.houseHold.AddFood(grocery.units);
					break;
				case "PetFood":
					globalDataModel.houseHold.AddPetFood(grocery.units);
					break;
				case "Vitamins":
					globalDataModel.houseHold.AddVitamins(grocery.units);
					break;
			}
		}
		else if (i_item.ItemID > 0)
		{
			PurchaseController.instance.equipItem(i_item.ItemID);
		}
		MarkRead(i_item);
		EZGUIController.AddPopup("Gift Accepted", "\n\nThe gift is now your family's.");
	}

	// One button a grown child who is not married yet (at most three).
	private void ChooseChildToMarry(InboxListItem i_item)
	{
		List<string> names = new List<string>();
		List<EZInputDelegate> handlers = new List<EZInputDelegate>();
		foreach (CharacterData kid in globalDataModel.OldKids)
		{
			// Types 3 and 4 are the college and job kinds of TeenProfile.CharacterType. Names stay
			// unique because ChildChosen knows the child only by the tapped button's text, and a
			// fourth eligible child gets no button.
			if ((kid.CharacterType == 3 || kid.CharacterType == 4) && names.Count < 3 && !names.Contains(kid.Name))
			{
				names.Add(kid.Name);
				handlers.Add(ChildChosen);
			}
		}

		if (names.Count == 0)
		{
			EZGUIController.AddPopup("Sorry", "\n\nYou have no grown children\nwho can get married.");
			return;
		}
		// Set only once a candidate exists; ChildChosen and MarriageAccepted both read it.
		_proposal = i_item;
		EZGUIController.AddPopup("Marriage Proposal", "\n\nChoose the child you want to get married.", names.ToArray(), handlers.ToArray());
	}

	private void ChildChosen(ref POINTER_INFO ptr)
	{
		if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
			return;

		MarriageInput marriage = new MarriageInput();
		// Side A is the sender and the child named in the message; side B is this player and the
		// child on the tapped button.
		marriage.FacebookUserIDA = _proposal.GiftData.Routing.FBUserIdSender;
		marriage.CharacterNameA = _proposal.GetDataToken(1);
		marriage.FacebookUserIDB = globalDataModel.You.FacebookID;
		marriage.CharacterNameB = ((UIButton)ptr.targetObj).Text;
		popupPanel.Dismiss();
		globalDataModel.ChildGetsMarried(marriage, MarriageAccepted);
	}

	private void MarriageAccepted(int errorVal)
	{
		if (errorVal == 0)
		{
			// Only success marks the message read, so after a failure it stays in the inbox.
			MarkRead(_proposal);
			EZGUIController.AddPopup("Congratulations!", "\n\nYour families are joined in marriage.");
		}
		else
		{
			EZGUIController.AddPopup("Oops", "Something went wrong.  Please try something else or contact support.  Error Code: " + errorVal);
		}
	}

	// read messages stay out of the inbox
	private void MarkRead(InboxListItem i_item)
	{
		// The row is hidden, not removed; it stays out after the next rebuild only if the update
		// sets its status to 0 on the server.
		i_item.Status = 0;
		globalDataModel.UpdateMessages(new MessageUpdateInput[] { globalDataModel.BuildMessageUpdateInput(i_item.MessageID, 0) });
		// A later AcceptPressed then finds no selection and returns early.
		_messageList.SelectedItem = null;
		_titleText.Text = string.Empty;
		_descriptionText.Text = string.Empty;
		i_item.Hide(true);
	}
}
