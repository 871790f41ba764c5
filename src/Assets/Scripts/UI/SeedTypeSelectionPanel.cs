/*
 * Panel whose only handled button is named "sendgiftbutton". When the player is connected to
 * Facebook, it brings in FriendsPanel and starts two coroutines there. One sets up friend
 * selection with a title, a message and OpenSendGiftPanel as the callback, and the other prepares
 * seed gifting. Without a connection, an "Oops" popup asks the player to connect first.
 */
using UnityEngine;

public class SeedTypeSelectionPanel : AFUIPanel
{
	protected override void Awake()
    {
		base.Awake();
	}
	
	//***************************************
    // INPUT
    //***************************************
    protected override void ButtonPressed(ref POINTER_INFO ptr)
    {
        if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
        {
            return;
        }

        UIButton btn = ptr.targetObj as UIButton;
        if (btn == null || btn.enabled == false)
        {
            return;
        }

        // The name is lower-cased, so "SendGiftButton" matches; any other button name is ignored.
        switch(btn.name.ToLower())
        {
            case "sendgiftbutton":
                OnSendGiftButton();
                break;
        }
    }

    //***************************************
    // SEND GIFT PANEL
    //***************************************
    private void OnSendGiftButton()
    {
        if (globalDataModel.FBConnected)
        {
            UIPanelManager.instance.BringIn("FriendsPanel");

            // CurrentPanel is read right after BringIn; if it is not a FriendsPanel, nothing more
            // happens.
            FriendsPanel friendsPanel = UIPanelManager.instance.CurrentPanel as FriendsPanel;
            if (friendsPanel != null)
            {
                // Both coroutines run on friendsPanel, so they are tied to that object's lifetime
                // rather than to this panel's.
                friendsPanel.StartCoroutine(friendsPanel.SetupForFriendSelection(
                    //select_callback
                    new LaunchFriendBoxAction(friendsPanel.OpenSendGiftPanel),
                    //title
                    "Gift Seeds",
                    //message
                    "\n\nSelect a friend to send seeds to\nby tapping the 'SELECT' button\nbelow the friend you want to send it to."));
                
                friendsPanel.StartCoroutine(friendsPanel.SetupForSeedGifting());
            }
        }
        else
        {
            string popTitle = "Oops";
            string popMessage = "\n\n\nPlease first connect with facebook\nto send seed gifts\nto your friends.";
            EZGUIController.AddPopup(popTitle, popMessage);
        }
    }
}
