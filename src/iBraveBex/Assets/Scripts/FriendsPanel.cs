using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

// this class mostly handles the buttons on the top of the panel that scroll the list, and has a friend list that provides its own functionality.
public class FriendsPanel : AFUIPanel
{
    private const string FRIENDS_INVITATION = "Come join my neighborhood!";

    #region fields
    /// <summary>
    /// Reference to the friend list we populate
    /// </summary>
    [SerializeField]
    protected AFUIScrollList friendList;

    /// <summary>
    /// A button to invite friends/post a comment command
    /// </summary>
    [SerializeField]
    protected UIButton _inviteFriendsButton;
	
	/// <summary>
    /// The ResourcePath (filename) to the prefab we use for each friend
    /// </summary>
    [SerializeField]
    protected string _facebookFriendsBoxResourcePath;

    /// <summary>
    /// Loaded Friend Prefab
    /// </summary>
    protected GameObject _facebookFriendsBoxPrefab;

    /// <summary>
    /// Reference to the sprite that shows when we are trying to get friend data from facebook
    /// </summary>
    protected SpinnySprite _spinnySprite;
	
	/// <summary>
	/// Reference to the facebook connect handler
	/// </summary>
	protected BraveBexFacebookConnector fbConnector;

    /// <summary>
    /// Used to move a specific user up or down in the list based on ranking events
    /// </summary>
    private FBFriendBox _userBox;

    /// <summary>
    /// Whether or not to let show the marriage request button for eligible friends
    /// </summary>
    private bool _showMarriageButton = false;

    /// <summary>
    /// Whether or not to put this into "friend selct mode"
    /// </summary>
    private bool _friendSelectorMode = false;

    /// <summary>
    /// The child who's going to get married
    /// </summary>
    private string _marriageProposalChildName = string.Empty;

    /// <summary>
    /// The action to do when the user selects a friend
    /// </summary>
    private LaunchFriendBoxAction _friendSelectionHandler;

    /// <summary>
    /// Reference to the popup handler to send gifts
    /// </summary>
    private SendGiftPanel _giftPanelPopup;

    /// <summary>
    /// The number of seeds sent with a gift.
    /// </summary>
    private int _numSeedsForGifting;

    #endregion

    #region properties

    public bool ShowMarriageButton
    {
        get { return _showMarriageButton; }
        set
        {
            _showMarriageButton = value;
			
			if( _inviteFriendsButton != null )
				_inviteFriendsButton.Hide( _showMarriageButton);

            UpdateMarriageButtons();
        }
    }

    public bool FriendSelectorMode
    {
        get { return _friendSelectorMode; }
        set
        {
            _friendSelectorMode = value;

			if( _inviteFriendsButton != null )
				_inviteFriendsButton.Hide( _friendSelectorMode );

            UpdateFriendBoxes();
        }
    }

    #endregion

    /// <summary>
    /// Resets the gift size to one seed each time the panel opens; SetupForSeedGifting raises it to
    /// 4 only after its one-frame wait.
    /// </summary>
    public override void OnBringIn()
    {
        base.OnBringIn();
				
        _numSeedsForGifting = 1;
    }
	
	public override void OnDismiss()
	{
        // The shared spinner is shown in Init and normally hidden when data arrives, so it is also
        // hidden here in case the panel closes first.
        if( _spinnySprite!=null)
            _spinnySprite.GetComponent<MeshRenderer>().enabled = false;
		
		// Sets the field directly, not the property, so closing neither rebuilds the boxes nor
		// re-shows the invite button. Clearing the handler keeps the next opening from reusing an
		// old selection action.
		_friendSelectorMode = false;
        _friendSelectionHandler = null;

		base.OnDismiss();
	}


    //Setup up interface controller stuff here!
    public override void Init()
    {
        base.Init();
        
		_spinnySprite = LoadManager.Instance.SpinnySprite;
		if( _spinnySprite != null )
			_spinnySprite.GetComponent<MeshRenderer>().enabled = true;
		else
			Debug.Log("Could Not Find Spinny Sprite from FriendsPanel");
		
		// The connector must live at this exact hierarchy path.
		fbConnector = GameObject.Find("Data Model/BraveBexFacebookConnector").GetComponent<BraveBexFacebookConnector>();
        if (fbConnector != null)
        {
			// These handlers remove themselves once they have fired, and OnFacebookDataReady
			// removes all of them.
			fbConnector.facebookConnected += OnFacebookConnect;
			fbConnector.facebookFriendsAllowed += OnFacebookFriendsAllowed;
			fbConnector.facebookDataReady += OnFacebookDataReady;
			
            // If the data is already loaded, facebookDataReady has already fired, so the boxes are
            // built now instead of waiting for the event.
            if (fbConnector.FacebookAvailable && fbConnector.Connected && fbConnector.FriendsShared == eFacebookPermission.granted &&
                fbConnector.DataReady)
            {
                OnFacebookDataReady();
            }
        }
        else
        {
            Debug.LogError("BraveBexFacebookConnector not found.");
        }

        if (fbConnector != null)
        {
            // Only one popup is queued: a link request if the account isn't linked, otherwise a
            // friends-permission request if that isn't granted.
            if (!globalDataModel.FBConnected) // if not linked to FB
            {
                AddRequestLinkToFacebookPopup();
            }
            else
            {
                if (fbConnector.FriendsShared != eFacebookPermission.granted)   //If we do not yet have facebook permission to get friends we should ask
                {
                    AddRequestFriendPermissionPopup();
                }
            }
        }

		// Calls UpdateUserBox by name every 2 seconds, starting at once. Renaming that method
		// silently stops the refresh.
		InvokeRepeating("UpdateUserBox", 0.0f, 2.0f);
    }
	
	protected void AddRequestLinkToFacebookPopup()
	{
		EZGUIController.AddPopup("LINK TO FACEBOOK", "\n\nThis will link your current game with your Facebook account, allowing you to use the social features and access your game on Facebook.\n\nWould you like to continue?",
		                         new string[]{"NO", "", "YES"}, 
			new EZInputDelegate[]{CancelHandler, null, ConfirmLinkToFacebook});
	}
	
	protected void AddRequestFriendPermissionPopup()
	{
		EZGUIController.AddPopup("CONNECT WITH FRIENDS",
			"iBRAVEBEX needs access to your Facebook friends" + "\n" +
			"to enable additional social features." + "\n" +
			"\n" +
			"You can play the game without them," + "\n" +
			"but that's a little lonely." + "\n" +
			"" + "\n" +
			"Click 'yes' to allow the game" + "\n" +
			"permission to access your friends.",
			new string[]{"NO", "", "YES"}, 
			new EZInputDelegate[]{CancelHandler, null, ConfirmRequestFriendsPermissions});
	}
	
	//this is the default handler for cancel buttonpresses. 
	//it simply dismisses the panel that it is on and clears the popup options
	protected override void CancelHandler(ref POINTER_INFO ptr)
	{
		//don't let it execute if the button wasn't pressed or wasn't enabled
		if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
			return;
		
		UIButton button = ptr.targetObj as UIButton;
		if (button == null || !button.enabled)
			return;
		
		//dismiss this panel:
		UIPanelManager.instance.Dismiss();
		
		// Dismisses this panel before the base handler clears the popup.
		base.CancelHandler(ref ptr);
	}
	
	
	
	protected void ConfirmLinkToFacebook(ref POINTER_INFO ptr)
	{
		//don't let it execute if the button wasn't pressed or wasn't enabled
		if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
			return;
		
		UIButton button = ptr.targetObj as UIButton;
		if (button == null || !button.enabled)
			return;
		
		// After connecting, OnFacebookConnect handles the result, since it was subscribed in Init.
		fbConnector.ConnectFacebook(null, true);
		
		popupPanel.Dismiss();

    }
	
	protected void ConfirmRequestFriendsPermissions(ref POINTER_INFO ptr)
	{
        //don't let it execute if the button wasn't pressed or wasn't enabled
		if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
			return;
		
		UIButton button = ptr.targetObj as UIButton;
		if (button == null || !button.enabled)
			return;
		
		fbConnector.RequestUserFriendsPermission();
	}
	
	/// <summary>
    /// cleanup for the fb connect handler
    /// </summary>
    public override void Dispose()
    {
		if (_giftPanelPopup != null && _giftPanelPopup.gameObject != null)
		{
			// need to destroy only once the panel is fully loaded (just to be safe).
			// in the editor, when we call destroy immediately after instantiate, things freak out really badly.
			Destroy(_giftPanelPopup.gameObject);
			_giftPanelPopup = null;
		}
		
		// Removing a delegate that is no longer subscribed does nothing in C#, so this is harmless
		// after the handlers have removed themselves.
		fbConnector.facebookConnected -= OnFacebookConnect;
        fbConnector.facebookFriendsAllowed -= OnFacebookFriendsAllowed;
        fbConnector.facebookDataReady -= OnFacebookDataReady;
        
        _friendSelectionHandler = null;

		base.Dispose();
    }

    /// <summary>
    /// Need to update the user box when rankings change.
    /// </summary>
    private void UpdateUserBox()
    {
        // The last check uses UnityEngine.Object's bool conversion, which is false once the box
        // has been destroyed.
        if (globalDataModel != null && globalDataModel.houseHold != null && _userBox != null && _userBox)
            _userBox.UpdateData();
    }

	private void OnFacebookFriendsAllowed()
	{
		fbConnector.facebookConnected -= OnFacebookConnect;
		fbConnector.facebookFriendsAllowed -= OnFacebookFriendsAllowed;
		// The failure handler is attached before the data request so that a failed fetch still
		// closes the panel.
		fbConnector.facebookFailure += GetFriendDataFailure;
	
		fbConnector.GetAndPopulateFacebookFriendData();
		
		popupPanel.Dismiss();
		
		EZGUIController.AddPopup("THANK YOU", "\n\nNow you can interact with your friends.",
			new string[] { "OK" });
		
	}
	
	private void OnFacebookConnect(string i_facebookIdStr)
	{
		fbConnector.facebookConnected -= OnFacebookConnect;
		
		this.globalDataModel.FBConnected = true;
		
		//if we are logged into facebook, then connect the account.  If not, do nothing.
		if (i_facebookIdStr != null)
		{
			// Stays -1 when the connector is missing or not connected, and -1 is what gets sent to
			// the service.
			long facebookIdLong = -1;
			if (fbConnector != null)
			{
				if (fbConnector.Connected)
				{
					facebookIdLong = Convert.ToInt64(fbConnector.ConnectedUserID);
				}
			}
			
			globalDataModel.ConnectUserToFacebook(facebookIdLong, new BasicDataServiceCallback(ConnectNewUserToFacebookResultHandler));
		}
		else
		{
			Debug.Log("ERROR: problem getting the facebookID from the event");
		}
		
	}

    //Called by the ConnectNewUserToFacebook web service method's result callbacks
    private void ConnectNewUserToFacebookResultHandler(int errorVal)
    {
        string msg = "";
        string title = "";
        bool successfullConnection = false;

        // 0 means success. Any code not matched below gets the generic message.
        if (errorVal == 0)
        {
            //SUCCESS!!!
            title = "Congratulations!";
            msg = "\n\nYou have linked with your facebook account.\nYou may now use the social features of this game.";
			
			long facebookIdLong = -1;
			if (fbConnector != null)
			{
				if (fbConnector.Connected)
				{
					facebookIdLong = Convert.ToInt64(fbConnector.ConnectedUserID);
				}
			}
			
			globalDataModel.Player.FacebookID = facebookIdLong;
			
            successfullConnection = true;
        }
        else if (errorVal == (int)BrinoVia.WebServices.Enums.eBraveBexError.eBraveBexErrorFacebookIDInUse)
        {
            //That FB account is already connected to a different iBraveBex account!
            title = "Sorry";
            msg = "\n\nAnother account has already connected \nusing this facebook account." +
                "\nMake sure you are logged in to the facebook account you want to use, then restart the game.";
        }
        else if (errorVal == (int)BrinoVia.WebServices.Enums.eBraveBexError.eBraveBexErrorFacebookAccountMismatch)//Tried to connect a different FB account to an iamfam account that's already connected to FB!
        {
            title = "Sorry";
            msg = "\n\nSomehow you tried to connect a different facebook account to an account that is already connected.  This is not allowed." +
                "\nMake sure you are logged in to the facebook account you want to use, then restart the game.";
        }
        else
        {
            Debug.Log("An unhandled error value was encountered in connectUserToFacebookResultHandler");
            title = "Sorry";
            msg = "\n\nThere was a problem creating a new account for you.\nPlease try something else.";

        }

        if (successfullConnection)
        {
			EZGUIController.AddPopup(title, msg,
			                         new BraveBexUtils.Action(ConfirmCreation));
			
			//we only want to dismiss if we don't have to request here:
			if (fbConnector.FriendsShared != eFacebookPermission.granted)
			{
				UIPanelManager.instance.Dismiss();
			}
        }
        else
        {
			EZGUIController.AddPopup(title, msg, new BraveBexUtils.Action(ConfirmFailed));
			UIPanelManager.instance.Dismiss();
        }
    }
	
	//this means that we're already connected so nothing is really needed 
	//    -- we just don't want to dismiss the panel like we do when we get redirected somewhere.
	private void GetFriendDataFailure(string error)
	{
		fbConnector.facebookFailure -= GetFriendDataFailure;
		Debug.Log("GetFriendDataFailure: " + error);
		UIPanelManager.instance.Dismiss();
	}

    private void ConfirmCreation()
    {
		if (fbConnector.DataReady)
			UpdateFriendBoxes();
		else if (fbConnector.FriendsShared != eFacebookPermission.granted)
			AddRequestFriendPermissionPopup();
    }

    private void ConfirmFailed()
    {
        // disconnect facebook
		Debug.Log("*&*&*&  Inside ConfirmFailed");

		// Undoes the local link so the next Init offers the link popup again.
		fbConnector.DisconnectFacebook();
        globalDataModel.FBConnected = false;
		UIPanelManager.instance.Dismiss();
    }

    /// <summary>
    /// Parameterless overload for the connector's facebookDataReady event; both paths ignore the
    /// friend list argument and read globalDataModel.fbFriends.
    /// </summary>
    private void OnFacebookDataReady() {
        OnFacebookDataReady(null);
    }

	private void OnFacebookDataReady(List<BraveBexFacebookUser> i_fbFriends)
	{
		fbConnector.facebookConnected -= OnFacebookConnect;
		fbConnector.facebookFriendsAllowed -= OnFacebookFriendsAllowed;
		fbConnector.facebookDataReady -= OnFacebookDataReady;
		fbConnector.facebookFailure -= GetFriendDataFailure;

        if (_spinnySprite!=null)
            _spinnySprite.GetComponent<MeshRenderer>().enabled = false;
		
		UpdateFriendBoxes();
	}

    private void UpdateMarriageButtons()
    {
        Debug.Log("Inside Update Marriage Buttons");

        if ((globalDataModel.fbFriends != null) && globalDataModel.fbFriends.Count > 0)
        {
            Debug.Log("Friend List Exists");
            // Boxes are matched to friends by index, so the list must hold at least
            // fbFriends.Count boxes in the same order.
            if (friendList.Count > 0)
            {
                for (int i = 0; i < globalDataModel.fbFriends.Count; i++)
                {
                    FBFriendBox fBFriendBox = (FBFriendBox)friendList.GetItem(i);
                    BraveBexFacebookUser friedData = globalDataModel.fbFriends[i];

                    bool shouldHide = true;

                    // A marriage button shows only in marriage mode, for a friend with
                    // marriageable children who is not the player.
                    if (ShowMarriageButton && (friedData != null) && friedData.friendInfo.HasAvailableChildrenForMarriage && friedData.uid != globalDataModel.You.FacebookID)
                    {
                        shouldHide = false;
                    }
                    else
                    {
                        shouldHide = true;
                    }

                    fBFriendBox.HideMarriageButton(shouldHide);
                }
            }
        }
    }

    /// <summary>
    /// Takes the currently loaded friend data and populates the friend boxes with it.
    /// </summary>
    private void UpdateFriendBoxes()
    {
        if ((globalDataModel.fbFriends != null) && globalDataModel.fbFriends.Count > 0)
        {
            // sort the list of users the way we want before creating the FBFriendBoxes
            globalDataModel.fbFriends.Sort(delegate(BraveBexFacebookUser a, BraveBexFacebookUser b)
            {
                return b.happiness.CompareTo(a.happiness);
            });

            //test to see whether there are friendboxes in the listing already
            if (friendList.Count > 0)//Then just update the friend boxes
            {
                //Friend box list will sort by ranking on its own now
                friendList.Sort(delegate(IUIListObject a, IUIListObject b)
                {
                    // Descending order of SortingValue, matching the happiness sort above, so box
                    // i lines up with friend i.
                    return ((FBFriendBox)b).SortingValue.CompareTo(((FBFriendBox)a).SortingValue);
                });

                for (int i = 0; i < globalDataModel.fbFriends.Count; i++)
                {
                    FBFriendBox fBFriendBox = (FBFriendBox)friendList.GetItem(i);
                    fBFriendBox.UpdateData();
                    fBFriendBox.UpdateRank(i+1);//Update rank after the sort
                    BraveBexFacebookUser friedData = globalDataModel.fbFriends[i];


                    bool shouldHide = true;

                    if (ShowMarriageButton && (friedData != null) && friedData.friendInfo.HasAvailableChildrenForMarriage && friedData.uid != globalDataModel.You.FacebookID)
                    {
                        shouldHide = false;
                    }
                    else
                    {
                        shouldHide = true;
                    }

                    fBFriendBox.HideMarriageButton(shouldHide);
                    fBFriendBox.SetFriendSelectionMode(_friendSelectorMode);
                    fBFriendBox.SetFriendSelectedEvent(_friendSelectionHandler);
                }
            }
            else//Need to create the friend boxes and set up the data
            {
				// Loaded once and reused for every later rebuild.
				if (_facebookFriendsBoxPrefab == null)
					_facebookFriendsBoxPrefab = (GameObject)Resources.Load(_facebookFriendsBoxResourcePath);
				
                for (int i = 0; i < globalDataModel.fbFriends.Count; i++)
                {
                    BraveBexFacebookUser friedData = globalDataModel.fbFriends[i];


                    FBFriendBox fBFriendBox = (FBFriendBox)friendList.CreateItem(_facebookFriendsBoxPrefab);
                    //SUPER IMPORTANT BIT: this ensures that we're using the right AF UI Controller AND its panel (popupPanel)
                    //    instead of allowing it to figure this out for itself, which it doesn't do properly.
                    fBFriendBox.popupPanel = popupPanel;
                    fBFriendBox.SetFriendSelectedEvent(_friendSelectionHandler);
                    fBFriendBox.SetOpenSendGiftPanelEvent(OpenSendGiftPanel);
                    fBFriendBox.SetStartVisitingFriendEvent(StartVisitingFriend);
                    fBFriendBox.SetMarriageSelectedEvent(MarriageSelected);
                    fBFriendBox.UpdateData(friedData);
                    fBFriendBox.UpdateRank(i+1);

                    bool shouldHide = true;

                    if (ShowMarriageButton && (friedData != null) && friedData.friendInfo.HasAvailableChildrenForMarriage && friedData.uid != globalDataModel.You.FacebookID)
                    {
                        shouldHide = false;
                    }
                    else
                    {
                        shouldHide = true;
                    }

                    fBFriendBox.HideMarriageButton(shouldHide);

                    fBFriendBox.SetFriendSelectionMode(_friendSelectorMode);

                    //store the box that's used for the primary user in a local so I can get to it to move it around
                    if (globalDataModel.You.FacebookID == friedData.uid)
                    {
                        _userBox = fBFriendBox;
                    }
                }
            }
        }
    }

    public void OpenSendGiftPanel(BraveBexFacebookUser i_friendData)
    {
		// Created once on first use, then reused and brought in again. Dispose destroys it.
		if (_giftPanelPopup == null)
        {
            GameObject tempPrefab = (GameObject)Resources.Load("Gui/Social/SendGiftPanel");
            GameObject tempObj = (GameObject)Instantiate(tempPrefab);
			// Parented next to the panel manager rather than under this panel.
			tempObj.transform.parent = UIPanelManager.instance.transform.parent;
			_giftPanelPopup = tempObj.GetComponent<SendGiftPanel>();
        }
		
		if (_giftPanelPopup == null)
		{
			Debug.Log("Could not load or find SendGiftPanel");
			return;
		}
		
		_giftPanelPopup.BringIn( i_friendData , _numSeedsForGifting );
    }

    /// <summary>
    /// This handler is called when the user has selected a friend to visit.
    /// </summary>
    /// <param name="i_friendData"></param>
    private void StartVisitingFriend(BraveBexFacebookUser i_friendData)
    {
        globalDataModel.prepareDataToVisitFriend(i_friendData.uid, new BasicDataServiceCallback(globalDataModel.LoadFriend));
        GATrackingSingleton.GenericEvent("default", TrackingEvent.FRIEND_VISIT);
		OCTrackingSingleton.GenericEvent(new string [] {TrackingEvent.OCE_GAME_ACTION}, TrackingEvent.OCGA_VISIT_FRIEND, "", "", float.NaN);
        
		UIPanelManager.instance.Dismiss();
    }


    public IEnumerator SetupForMarriage(string i_marriageProposalChildName)
    {
        // Waits one frame before taking effect. The same applies to the other Setup coroutines.
        yield return 0;

        _marriageProposalChildName = i_marriageProposalChildName;

        EZGUIController.AddPopup("Send Marriage Proposal", "\n" +
                "Select a friend with available children.\n" +
				"They will have a bride/groom icon\n" +
				"over their icon below.\n" +
				"Tap this icon to propose marriage.\n" +
				"\n" +
				"If you don't see any icons, none of your friends have eligable children.",
			MarriageIntroPopupDismissed);
    }

    private void MarriageIntroPopupDismissed()
    {
        // Marriage buttons appear only after the intro popup closes.
        ShowMarriageButton = true;
    }

    public IEnumerator SetupForSeedGifting()
    {
        yield return 0;
        // Overrides the default of 1 set in OnBringIn.
        _numSeedsForGifting = 4;
    }

    public IEnumerator SetupForFriendSelection(LaunchFriendBoxAction i_friendSelectionHandler, string i_msgTitle, string i_msgText)
    {
        yield return 0;

        _friendSelectionHandler = i_friendSelectionHandler;

        // Only an exact empty string skips the intro popup; null still shows one.
        if (i_msgText != string.Empty)
            EZGUIController.AddPopup(i_msgTitle, i_msgText, FriendSelectionIntroPopupDismissed);
        else
            FriendSelectionIntroPopupDismissed();
    }

    private void FriendSelectionIntroPopupDismissed()
    {
        FriendSelectorMode = true;
    }

    /// <summary>
    /// Sends the marriage proposal gift
    /// </summary>
    /// <param name="i_friendData"></param>
    private void MarriageSelected(BraveBexFacebookUser i_friendData)
    {
        //Hack but go with it for pricing
        BraveBexFacebookUser friendMatchingPlayerID = globalDataModel.GetFacebookFriendByFacebookID(globalDataModel.You.FacebookID);

        BrinoVia.WebServices.InputObjects.SendGiftInput sendGiftInput = new BrinoVia.WebServices.InputObjects.SendGiftInput();
        sendGiftInput.Price = 0;
        sendGiftInput.Gift = new BrinoVia.WebServices.ReturnObjects.Structs.GiftData();
        sendGiftInput.Gift.ItemId = 461000;
        // InboxListItem splits this on '§' and "::". It yields data tokens {"MARRIAGE", child
        // name} and the title "<first name> sent you a marriage proposal", so the child name must
        // not contain "::" or '§'.
        sendGiftInput.Gift.Message = "MARRIAGE::" + _marriageProposalChildName + "::" + friendMatchingPlayerID.first_name + " sent you a marriage proposal§choose the child you want to get married";//No : here because I'm suing that for data tokens
        sendGiftInput.Gift.Routing = new BrinoVia.WebServices.ReturnObjects.Structs.MessageRouting();
        sendGiftInput.Gift.Routing.FBUserIdSender = globalDataModel.You.FacebookID;
        sendGiftInput.Gift.Routing.FBUserIdRecipient = i_friendData.uid;
        sendGiftInput.Gift.Routing.Status = 1;

        globalDataModel.SendGift(sendGiftInput, new BasicDataServiceCallback(MarriageProposalSent));

        // Hides every marriage button once a proposal has been sent.
        ShowMarriageButton = false;
    }

    private void MarriageProposalSent(int errorVal)
    {
        if (errorVal == 0)
        {
            EZGUIController.AddPopup("Proposal Sent", "\n\n" +
				"You just proposed marriage\n" +
				"between your family and your friends.\n" +
				"\n" +
				"Check your inbox in a day\n" +
				"or so to see if your friend\n" +
				"has accepted.",
				MarriageProposalConfirmationClosedHandler);
        }
        else
        {
            EZGUIController.AddPopup("Oops", "Something went wrong.  Please try something else or contact support.  Error Code: " + errorVal);
        }
    }

    private void MarriageProposalConfirmationClosedHandler()
    {
        UIPanelManager.instance.BringIn("StatsPanel");
    }

    protected override void ButtonPressed(ref POINTER_INFO ptr)
    {
        //don't let it execute if the button wasn't pressed or wasn't enabled
        if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
            return;

        UIButton button = ptr.targetObj as UIButton;
        if (button == null || !button.enabled)
            return;

        // Compared in lower case, so the button GameObject names must match these strings ignoring
        // case.
        switch (button.name.ToLower())
        {
            case "invitefriendbutton":
                InviteFriends();
                break;
            case "rightbutton":
                ScrollRight();
                break;
            case "leftbutton":
                ScrollLeft();
                break;
            default:

                break;
        }
    }

    protected void InviteFriends()
    {
        GATrackingSingleton.GenericEvent(TrackingEvent.CLICK_INVITE_FBFRIEND);
		OCTrackingSingleton.GenericEvent(new string[]{TrackingEvent.OCE_INVITE_FRIEND_PRESSED}, OCTrackingSingleton.EVENT_PRIME_65_INVITE_FRIENDS, "", "", float.NaN);

        // The fallback below is handed to the connector as the alternative way to invite friends.
        fbConnector.MakeFriendRequest(FRIENDS_INVITATION, InviteFriendsFallback);
    }
	
    /// <summary>
    /// This function is hopefully temporary, until the Facebook SDK supports the feed dialog in Unity.
    /// We're working around it by making the Facebook plugin directly open a facebook URL.  This is not 
    /// the documented way to do it, and it works by redirecting back to the game with all the data in the
    /// URL's hash field.  When we have the feed dialog sorted out, this workaround (and the function)
    /// should be removed.
    /// </summary>
    protected void InviteFriendsFallback()
    {
        string call = "https://www.facebook.com/dialog/apprequests?";
        call += "_path=apprequests";
        call += "&app_id=" + BraveBexFacebookConnector.APP_ID_STR;
        // The redirect and message are URL-escaped so spaces and '&' don't break the query string.
        call += "&redirect_uri=" + WWW.EscapeURL("https://www.neighborhood-game.example/gotofanpage.html");
        call += "&display=page";
        call += "&message=" + WWW.EscapeURL(FRIENDS_INVITATION);

        Application.OpenURL(call);
    }


    protected void ScrollRight()
    {
        // Each tap moves by 1/(count-3) of the range, clamped to 0..1. With 7 boxes that is 0.25
        // per tap; with 4 or fewer it jumps straight to the end.
        friendList.ScrollListTo(Mathf.Clamp(friendList.ScrollPosition + 1.0f / Mathf.Max(friendList.Count - 3, 1), 0, 1.0f));
    }

    protected void ScrollLeft()
    {
        friendList.ScrollListTo(Mathf.Clamp(friendList.ScrollPosition - 1.0f / Mathf.Max(friendList.Count - 3, 1), 0, 1.0f));
    }
}
