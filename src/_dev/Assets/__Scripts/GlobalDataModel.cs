/*
 * Holds the session-wide player and household state as a Unity component and sends the game's
 * requests to the web service in _afService. Each request method stores its caller's callback, and
 * any object it must remember, in a field. It then subscribes a completion handler to the service
 * event and starts the async call. The handler unsubscribes itself, logs or reacts to ErrorVal,
 * updates local state, and invokes and clears the stored callback, so each kind of request is
 * meant to have only one call in flight. Loading user data rebuilds the Household and its
 * character GameObjects. Visiting a friend stashes your own household in homestead, swaps in the
 * friend's, and later restores it, clearing and rebuilding the scene each way.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System;
using BrinoVia.WebServices;
using BrinoVia.WebServices.Enums;
using BrinoVia.WebServices.InputObjects;
using BrinoVia.WebServices.ReturnObjects;
using BrinoVia.WebServices.ReturnObjects.Structs;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections.Generic;

public class GlobalDataModel : MonoBehaviour
{
	/// <summary>
	/// Null while you are at home. While you visit a friend it holds your own Household at index 0,
	/// your old-kids list at index 1 and your partner data at index 2. prepareDataToReturnHome
	/// reads them back by those positions, and AtHome and YourHousehold both depend on whether it
	/// is null.
	/// </summary>
	public System.Collections.Generic.List<object> homestead;
	
	public DateTime lastLogin;
	
	public const bool BUILD_TYPE_INTERNAL = false;		//flag indicates the build type (Prod vs. Internal).

	//build mask flags
	public const long BF_DONT_LOAD_ALL_AT_START = 1;
	/// <summary>
	/// Each flag is a distinct power of two, so flags can be ORed together and tested with a
	/// bitwise AND. build_flags below combines 2|4|8|16 = 30, which leaves
	/// BF_DONT_LOAD_ALL_AT_START (1) unset.
	/// </summary>
	public const long BF_SHOW_DEBUG_MENU = 2;
	public const long BF_SHOW_QUICK_LOGIN_BUTTONS = 4;
	public const long BF_WRITE_CHANGES_TO_DB = 8;
	public const long BF_SHOW_FREE_KID_BUTTON = 16;

	//build time control flags
	public const long build_flags = 0
		| BF_SHOW_DEBUG_MENU
		| BF_SHOW_QUICK_LOGIN_BUTTONS
		| BF_WRITE_CHANGES_TO_DB
		| BF_SHOW_FREE_KID_BUTTON
		;

	/// <summary>
	/// Passed with most web service requests and set from the CreateUser result.
	/// InvalidSessionResultHandler does nothing while it equals "LoggedOut".
	/// </summary>
	private string sessionID = string.Empty;

	// current character
	private Character currentCharacter;
	
	public Household houseHold;
	private bool firstLog = false;
	
	
	// iamfam special data
	[SerializeField]private BraveBexWebService _afService;
	
	/// <summary>
	/// GetFacebookFriendsDataCompleteHandler pairs these entries with the service results by list
	/// position and removes bad ones. BuildSendGiftInput looks up your own entry here, and
	/// GetFacebookFriendByFacebookID searches it.
	/// </summary>
	public List<BraveBexFacebookUser> fbFriends;
	
	/// <summary>
	/// Cached inbox result. GetMessages reuses it only while it exists and its ErrorVal is success.
	/// </summary>
	private MessagesReturn _inboxData = null;
	
	/// <summary>
	/// Counts consecutive failed results seen by InvalidSessionResultHandler. It moves between 0
	/// and 2 and is reset to 0 by any success.
	/// </summary>
	private int _invalidPostAttemptCount = 0;

	public const string SAVED_LOGIN_FILE = "login.bin";

	// must be updated manad when a new table is introduced to the database
	public const long BUILD_VERSION = 15120200;		// major rev = year; month; day; minor rev = same day rev number (00 based)

	public DisasterManager disasterManager;
	
	private bool changingHouse = false;
	
	//Track user login status
	private bool _fbConnected = false;
	
	private bool _tempAccount = false;
	
	private PopupPanel _popupPanel;
	
	public WeatherManager weatherManager;

	private BasicDataServiceCallback _connectUserToFacebookCallback;
	public string SessionID 				{ get{return sessionID;}			set{sessionID = value;} }
	
	private InboxListCallback _getMessagesCallback;

	private BasicDataServiceCallback _childGetsMarriedCallback;
	private BasicDataServiceCallback _childGoesToCollegeCallback;
	private BasicDataServiceCallback _childGoesToWorkCallback;

	private BasicDataServiceCallback _sendGiftCallback;
	
	private BasicDataServiceCallback _createUserCallback;

	/// <summary>
	/// Family tree from the last successful user-data load. It starts empty and is reset to empty,
	/// so BuildOldChild's matching loop simply runs zero times when there is no tree.
	/// </summary>
	private PartnerData[] _partnerData = new PartnerData[0];	
	
	/// <summary>
	/// Raw records of former children, filled by PopulateCurrentModelWithUserData and turned into
	/// TeenProfile objects by BuildOldChild.
	/// </summary>
	private List<CharacterData> _oldKids = new List<CharacterData>();

	private BasicDataServiceCallback _getFacebookFriendsDataCallback;
	private BasicDataServiceCallback _postUserHouseholdCallback;
	private BasicDataServiceCallback _UpdateCharacterCallback;
	private BasicDataServiceCallback _PostTimedActionDataCallback;
	private BasicDataServiceCallback _CreateCharacterCallback;
	private BasicDataServiceCallback _postUserDataCallback;
	private BasicDataServiceCallback _getUserDataCallback;

	private PurchaseInsuranceCallback	_PurchaseInsuranceCallback;
	/// <summary>
	/// Remembered alongside the callback so the completion handler can hand the insurance back to
	/// the caller; the service result does not carry it.
	/// </summary>
	private InsuranceType				_PurchaseInsuranceCallbackItem;

	private PurchaseItemCallback	_PurchaseItemCallback;
	/// <summary>
	/// With the next field, passed back to the PurchaseItem callback on completion; neither is
	/// cleared afterwards.
	/// </summary>
	private StoreItem 				_PurchaseItemCallbackStoreItem;
	private Character 				_PurchaseItemCallbackCharacter;

	private MarkQuestCompleteCallback	_markQuestCompletedCallback;
	/// <summary>
	/// Passed back to the MarkQuestCompleted callback together with the result code.
	/// </summary>
	private QuestListItem 				_markQuestCompleteCallbackQuest;


	/// <summary>
	/// These fields hold the object each pending placed-item or garden request acts on when it
	/// completes. _updateGardenPlotsCallbackPlots also marks a plot update as in flight:
	/// UpdateGardenPlots refuses to start while it is non-null.
	/// </summary>
	private EquippedHouseholdItem _UpdatePlacedItemCallbackItem;
	private EquippedHouseholdItem _RemovePlacedItemCallbackItem;
	private GardenPlotData[] _updateGardenPlotsCallbackPlots;
	private EquippedHouseholdItem _RemoveGardenPlotsItemCallbackItem;
	
	/// <summary>
	/// Price saved by SellItem so the completion handler can report it as coins earned; it is reset
	/// to 0 afterwards.
	/// </summary>
	private int _sellItemCompletedPrice;

	private RedeemItemCodeCallback _redeemItemCodeCallback;
	
	//PUBLIC ACCESSOR FOR FIRST LOG
	public bool FirstLog
	{
		get { return firstLog; }
		set { firstLog = value; }
	}

	public bool SeenNewspaperOnce { get; set; }
	
	public bool ChangingHouse
	{
		get { return changingHouse; }
		set { changingHouse = value; }
	}
	
	public bool FBConnected
	{
		get { return _fbConnected; }
		set { _fbConnected = value; }
	}

	public bool tempAccount
	{
		get { return _tempAccount; }
		set { _tempAccount = value; }
	}

	/// <summary>
	/// Selects bits 4 and 5 of Player.UserStatus, which store the current dream quest as a value
	/// from 0 to 3.
	/// </summary>
	private uint USER_STATUS_CURRENT_DREAMQUEST_MASK = 0x30; 

	public int CurrentDreamQuest
	{
		// The cast to int binds before the shift. Example: UserStatus 0x25 & 0x30 = 0x20, and 0x20
		// >> 4 = 2.
		get { return (int)(Player.UserStatus & USER_STATUS_CURRENT_DREAMQUEST_MASK) >> 4;  }
		
		set { 
			// For non-negative input the modulo keeps the value in 0..3, e.g. 6 becomes 2. The
			// setter clears both bits, ORs in value << 4 (2 gives 0x20) and then asks the
			// household to post its basic data, which carries the status flags.
			value %= 4;
			Player.UserStatus = Player.UserStatus & ~(long)USER_STATUS_CURRENT_DREAMQUEST_MASK; 
			Player.UserStatus = Player.UserStatus | (value << 4); 
			houseHold.PostBasicHouseholdDataOnNextTick(2);
		}
	}

	// PRIVATE getter to get the PopupPanel and cache it
	
	private PopupPanel popupPanel
	{
		get {
			// Looks up the panel through the EZGUIController object on first use and caches it
			// only once found. Until then every access searches again and logs an error.
			if( _popupPanel == null )
			{
				GameObject ezguiControllerGO = GameObject.Find("EZGUIController");
				if( ezguiControllerGO != null )
				{
					EZGUIController ezguiController = ezguiControllerGO.GetComponent<EZGUIController>();
					if( ezguiController != null )
						_popupPanel = ezguiController.PopupPanel;
				}
				
				if( _popupPanel == null )
					BraveBexUtils.DebugLogError( "Still Could Not Find PopupPanel" );
			}
			
			return _popupPanel;
		}
	}

	// Use this for initialization
	void Awake()
	{
		// The weather manager is created here, so it exists before any Start method, and the
		// minigame pause/resume code relies on it.
		weatherManager = new WeatherManager();
		weatherManager.init();
		SeenNewspaperOnce = false;
	}
	
	public void GiveUserMoney ()
	{
		GiveUserMoney ( "10000" );
	}

	public void GiveUserMoney (string amountStr)
	{
	}
	
	//returns the Player's CharacterProfile object  
	public CharacterProfile PlayerCharacterProfile
	{
		get
		{
			// Returns null rather than throwing when no household or player is loaded yet.
			if( Player != null )
				return Player.Profile;
				
			return null;
		}
		set{
			if (Player != null)
				Player.Profile = value;
			else
				BraveBexUtils.DebugLogError ("Player is not set up yet, can't set player.");
		}
	}
	
	public Character CurrentCharacter {
		get {
			return currentCharacter;
		}
		set {
			currentCharacter = value;
		}
	}

	public Player Player
	{
		get { 
			// This is the player of whichever household is currently loaded, which is the friend's
			// while visiting. Use You for your own player.
			return houseHold != null ? houseHold.Player : null; 
		}
		set { 
			if( houseHold != null)
				houseHold.Player = value;
			else
				BraveBexUtils.DebugLogError( "Household is not setup yet.  Can't set player." );
		}
	}
	
	public Player You
	{
		get
		{
			// Goes through YourHousehold, so it returns your own player even while a friend's
			// household is loaded.
			return YourHousehold.Player;
		}
	}
	
	public Household YourHousehold
	{
		get
		{
			// At home the loaded household is yours. While visiting, your household is the one
			// stashed at homestead[0], and null is returned if that slot does not hold a
			// Household.
			if( homestead == null )
				return houseHold;
			
			Household yourHousehold = homestead[0] as Household;

			if( yourHousehold != null )
				return yourHousehold;

			return null;
		}
	}

	public bool AtHome
	{
		get
		{
			// True exactly when no home household is stashed, i.e. no friend visit is in progress.
			return homestead == null;
		}
	}
	
	public BraveBexFacebookUser GetFacebookFriendByFacebookID( long fbId )
	{
		// Linear search by Facebook uid that returns the first match, or null when none is found.
		// fbFriends must already be assigned.
		foreach( BraveBexFacebookUser fbFriend in fbFriends )
		{
			if( fbFriend.uid == fbId )
				return fbFriend;
		}
	
		return null;
	}

	public List<CharacterData> OldKids
	{
		get {return _oldKids; }
	}
	
	public void SaveCareer (int careerId)
	{
		// Without a position the player starts at position 1 of the career.
		SaveCareer (careerId, 1);
	}
	
	public void SaveCareer (int careerId, int positionId)
	{
		Player.CareerId = careerId;
		Player.PositionId = positionId;
	}
	
	/// <summary>
	/// Builds a fresh household with default values and a Player component on a new child
	/// GameObject, then links the player and household both ways. It is used after account creation
	/// and when the server reports the user does not exist.
	/// </summary>
	public void CreateDefaultUser()
	{
		// Create Default House
		Household newUserHouseHold = new Household();
		newUserHouseHold.SetDefaultValues();
		
		// Create Default Player
		GameObject playerGO = new GameObject("DefaultUser");
		playerGO.transform.parent = transform;
		Player newUser = playerGO.AddComponent (typeof(Player)) as Player;
		newUser.Init(null, null, newUserHouseHold);
		newUser.SetDefaults();
		newUserHouseHold.Player = newUser;

		houseHold = newUserHouseHold;
		Player = newUser;
		CurrentCharacter = newUser;

		// Clears former-kid and family-tree data so nothing from an earlier load carries over to
		// the new user.
		_oldKids = new List<CharacterData>();
		_partnerData = new PartnerData[0];
	}
	
	public void CheckVersionStatus( VersionStatusCallback callback )
	{
		// Calls back at once when the version check has finished. Otherwise the callback is added
		// to versionStatusUpdate and runs when the service raises it; it is not removed here.
		if( _afService.versionStatusReady )
		{
			callback( _afService.serviceAvailable, _afService.updateRequired, _afService.versionStatusInstructions );
		}
		else
		{
			_afService.versionStatusUpdate += callback;
		}
	}
	
	public void ConnectUserToFacebook( long fbID, BasicDataServiceCallback callback )
	{
		// Only the first pending callback is kept. A second call before completion logs an error
		// but still subscribes the handler again and sends another request.
		if( _connectUserToFacebookCallback == null)
		{
			_connectUserToFacebookCallback = callback;
		}
		else
		{
			BraveBexUtils.DebugLogError( "connect user to facebook callback already set.  make sure buttons aren't getting hit twice" );
		}
	
		_afService.ConnectUserToFacebookCompleted += ConnectUserToFacebookCompleteHandler;
		
		_afService.ConnectUserToFacebookAsync( Player.UserName, fbID, SessionID );
	}
	
	private void ConnectUserToFacebookCompleteHandler( object sender, ConnectUserToFacebookCompletedEventArgs e )
	{
		_afService.ConnectUserToFacebookCompleted -= ConnectUserToFacebookCompleteHandler;

		// The result is logged first; the stored callback then receives only ErrorVal and is
		// cleared so the next connect can register its own.
		GenericWebserviceResultHandler( "ConnectUserToFacebook: ", e.Result );

		if(_connectUserToFacebookCallback != null)
		{
			_connectUserToFacebookCallback( e.Result.ErrorVal );
			_connectUserToFacebookCallback = null;
		}
	}
	
	public void GetMessages( InboxListCallback callback )
	{
		// The public overload never forces a refresh, so callers get the cached inbox whenever the
		// last fetch succeeded.
		GetMessages( callback, false );
	}
	
	/// <summary>
	/// Goes to the server when nothing is cached, the cached fetch failed, or forceUpdate is set.
	/// Otherwise it calls back synchronously with the cached result.
	/// </summary>
	private void GetMessages( InboxListCallback callback, bool forceUpdate )
	{
		//only hit the server if we haven't got them already, or we specifically want to force an update
		if( _inboxData == null || _inboxData.ErrorVal != (int)eBraveBexError.eBraveBexErrorSuccess || forceUpdate )
		{
			if( _getMessagesCallback == null )
			{
				_getMessagesCallback = callback;
			}
			else
			{
				BraveBexUtils.DebugLogError( "get messages callback already set.  this usually should only be done at most one user per play session.  make sure that's correct." );
			}
			_afService.GetMessagesCompleted += GetMessagesCompleteHandler;
			
			// Uses You, so the inbox fetched is always your own even while a friend's household is
			// loaded.
			_afService.GetMessagesAsync( You.FacebookID, SessionID );
		}
		else
		{
			callback( _inboxData );
		}
	}
	
	private void GetMessagesCompleteHandler( object sender, GetMessagesCompletedEventArgs e )
	{
		_afService.GetMessagesCompleted -= GetMessagesCompleteHandler;
		
		// The result is cached even when it failed; because its ErrorVal is not success, the next
		// GetMessages goes to the server again.
		_inboxData = e.Result;
		
		if(_getMessagesCallback != null)
		{
			// The callback runs only on success. On failure it is dropped without being called,
			// and only the log below reports the error.
			if( _inboxData.ErrorVal == (int)eBraveBexError.eBraveBexErrorSuccess ) 
			{
				_getMessagesCallback( _inboxData );
			}
			
			_getMessagesCallback = null;
		}
		
		GenericWebserviceResultHandler( "GetMessages: ", e.Result );
	}

	public void SendFriendMessage( long friendFbUserId, string messageTitle, string messageText )
	{
		// The title and text are joined with a "§" separator so both travel in the one Message
		// field. The sender is always your own Facebook ID, and the outcome is only logged because
		// no callback is taken.
		SendMessageInput i_messageData = new SendMessageInput();
		i_messageData.Message = new MessageData();
		i_messageData.Message.Message = messageTitle + "§" + messageText;
		i_messageData.Message.Routing = new MessageRouting();
		i_messageData.Message.Routing.FBUserIdSender = You.FacebookID;
		i_messageData.Message.Routing.FBUserIdRecipient = friendFbUserId;
		i_messageData.Message.Routing.Status = 1;
		
		_afService.SendMessageCompleted += SendMessageCompleteHandler;

		_afService.SendMessageAsync( i_messageData, SessionID );
	}
	
	private void SendMessageCompleteHandler( object sender, SendMessageCompletedEventArgs e )
	{
		_afService.SendMessageCompleted -= SendMessageCompleteHandler;
		
		GenericWebserviceResultHandler( "SendMessage: ", e.Result );
	}

	public MessageUpdateInput BuildMessageUpdateInput( long messageID, int status )
	{
		// -1 means "don't change it"
		MessageUpdateInput messageUpdate = new MessageUpdateInput();
		// Fills a routing update for one message; only the status is meant to change.
		messageUpdate.MessageID = messageID;
		messageUpdate.Routing = new MessageRouting();
		messageUpdate.Routing.FBUserIdRecipient = -1;
		messageUpdate.Routing.FBUserIdSender = -1;
		messageUpdate.Routing.Status = status;
		return messageUpdate;
	}
	
	public void UpdateMessages( MessageUpdateInput[] messageUpdates )
	{
		// Fire-and-forget: the result is only logged by the completion handler.
		_afService.UpdateMessagesCompleted += UpdateMessagesCompleteHandler;
		
		_afService.UpdateMessagesAsync( You.FacebookID, SessionID, messageUpdates );


	}
	
	private void UpdateMessagesCompleteHandler( object sender, UpdateMessagesCompletedEventArgs e )
	{
		_afService.UpdateMessagesCompleted -= UpdateMessagesCompleteHandler;
		
		GenericWebserviceResultHandler( "UpdateMessages: ", e.Result );
	}

	/// <summary>
	/// ChildGetsMarried, ChildGoesToCollege and ChildGoesToWork follow one pattern: keep the first
	/// callback, subscribe a handler, send the request, then log the result in the handler and pass
	/// ErrorVal to the callback before clearing it.
	/// </summary>
	public void ChildGetsMarried( MarriageInput marriageInput, BasicDataServiceCallback callback )
	{
		if( _childGetsMarriedCallback == null)
		{
			_childGetsMarriedCallback = callback;
		}
		else
		{
			BraveBexUtils.DebugLogError( "child gets married callback already set.  make sure buttons aren't getting hit twice" );
		}

		_afService.ChildGetsMarriedCompleted += ChildGetsMarriedCompleteHandler;
		
		_afService.ChildGetsMarriedAsync( marriageInput, SessionID );
		
	}
	
	private void ChildGetsMarriedCompleteHandler( object sender, ChildGetsMarriedCompletedEventArgs e )
	{
		_afService.ChildGetsMarriedCompleted -= ChildGetsMarriedCompleteHandler;
		
		GenericWebserviceResultHandler( "ChildGetsMarried: ", e.Result );

		if(_childGetsMarriedCallback != null)
		{
			_childGetsMarriedCallback( e.Result.ErrorVal );
			_childGetsMarriedCallback = null;
		}
	}

	public void ChildGoesToCollege( string characterName, BasicDataServiceCallback callback )
	{
		if( _childGoesToCollegeCallback == null)
		{
			_childGoesToCollegeCallback = callback;
		}
		else
		{
			BraveBexUtils.DebugLogError( "child goes to college callback already set.  make sure buttons aren't getting hit twice" );
		}
		
		_afService.ChildGoesToCollegeCompleted += ChildGoesToCollegeCompleteHandler;
		
		// Sends your own user name from You together with the child's character name.
		_afService.ChildGoesToCollegeAsync( You.UserName, characterName, SessionID );
		
	}
	
	private void ChildGoesToCollegeCompleteHandler( object sender, ChildGoesToCollegeCompletedEventArgs e )
	{
		_afService.ChildGoesToCollegeCompleted -= ChildGoesToCollegeCompleteHandler;
		
		GenericWebserviceResultHandler( "ChildGoesToCollege: ", e.Result );
		
		if(_childGoesToCollegeCallback != null)
		{
			_childGoesToCollegeCallback( e.Result.ErrorVal );
			_childGoesToCollegeCallback = null;
		}
	}

	public void ChildGoesToWork( string characterName, BasicDataServiceCallback callback )
	{
		if( _childGoesToWorkCallback == null)
		{
			_childGoesToWorkCallback = callback;
		}
		else
		{
			BraveBexUtils.DebugLogError( "child goes to work callback already set.  make sure buttons aren't getting hit twice" );
		}
		
		_afService.ChildGoesToWorkCompleted += ChildGoesToWorkCompleteHandler;
		
		_afService.ChildGoesToWorkAsync( You.UserName, characterName, SessionID );
		
	}
	
	private void ChildGoesToWorkCompleteHandler( object sender, ChildGoesToWorkCompletedEventArgs e )
	{
		_afService.ChildGoesToWorkCompleted -= ChildGoesToWorkCompleteHandler;
		
		GenericWebserviceResultHandler( "ChildGoesToWork: ", e.Result );
		
		if(_childGoesToWorkCallback != null)
		{
			_childGoesToWorkCallback( e.Result.ErrorVal );
			_childGoesToWorkCallback = null;
		}
	}
	
	public SendGiftInput BuildSendGiftInput( GiftItem gift, BraveBexFacebookUser recipient )
	{
		// fbFriends must contain an entry for your own Facebook ID, because the sender's first and
		// last names in the message come from that entry.
		BraveBexFacebookUser sender = GetFacebookFriendByFacebookID( You.FacebookID );
		
		//encode gift data message
		//has to be encoded in one message to Sender-Recipient-MessageID are all linked
		string messageBody = sender.first_name + " sent a gift" + "§" + "Hey!  Your friend " + sender.first_name + " " + sender.last_name + " sent you a " + gift.name;
		
		//FBUserIdSender, FBUserIdRecipient, MessageID, itemID, MessageBody
		return new SendGiftInput( You.FacebookID, recipient.uid, -1, gift.uid, messageBody, gift.price);
	}
	
	public void SendGift( SendGiftInput giftInput, BasicDataServiceCallback callback )
	{
		if( _sendGiftCallback == null )
		{
			_sendGiftCallback = callback;
		}
		else
		{
			BraveBexUtils.DebugLogError( "send gift callback already set.  make sure buttons aren't getting hit twice" );
		}
			
		_afService.SendGiftCompleted += SendGiftCompleteHandler;

		_afService.SendGiftAsync( giftInput, SessionID );
	}
	
	private void SendGiftCompleteHandler( object sender, SendGiftCompletedEventArgs e )
	{
		_afService.SendGiftCompleted -= SendGiftCompleteHandler;
		
		GenericWebserviceResultHandler( "SendGift: ", e.Result );
		
		if( _sendGiftCallback != null)
		{
			_sendGiftCallback( e.Result.ErrorVal );
			_sendGiftCallback = null;
		}
	}					
	
	public void CreateUser( string userName, string password, string eMail, BasicDataServiceCallback callback )
	{
		if( _createUserCallback == null)
		{	
			_createUserCallback = callback;
		}
		else
		{
			BraveBexUtils.DebugLogError( "create user callback already set.  you should only be able to create at most one user per play session.  make sure buttons aren't getting hit twice" );
		}
		
		_afService.CreateUserCompleted += CreateUserCompleteHandler;
		
		_afService.CreateUserAsync( userName, password, eMail );
	}
	
	private void CreateUserCompleteHandler( object sender, CreateUserCompletedEventArgs e )
	{
		_afService.CreateUserCompleted -= CreateUserCompleteHandler;
		
		LogonReturn userResult = e.Result as LogonReturn;
		
		// On success a default local model is built before the account fields are applied.
		// FacebookID -1 marks an account with no Facebook link, and the session and last-access
		// time are taken from the result.
		if( userResult.ErrorVal == (int)eBraveBexError.eBraveBexErrorSuccess )
		{
			// Create a bogus / default user model.  May fill in some data from household / player webservice results
			CreateDefaultUser();
			Player.UserName = userResult.Username;
			Player.FacebookID = -1;
			SessionID = userResult.Session;	//set session id now, because these calls require current session
			lastLogin = userResult.LastAccess;
		}
		
		if( _createUserCallback != null)
		{
			// The callback runs on failure as well, with the error code, and is then cleared.
			_createUserCallback( userResult.ErrorVal );
			_createUserCallback = null;
		}
	}
	
	public void GetFacebookFriendsData( List<long> fbFriendIds, BasicDataServiceCallback callback )
	{
		// The handler matches results to fbFriends by index, not by the ids passed here, so
		// fbFriendIds is expected to list the friends in fbFriends order.
		if( _getFacebookFriendsDataCallback == null )
		{
			_getFacebookFriendsDataCallback = callback;
		}
		else
		{
			BraveBexUtils.DebugLogError( "get facebook friends data callback already set.  only one is supported at a time, you'll probably need to add support for one.  Or just make sure you don't ever need more than one at a time." );
		}		
		
		_afService.GetFacebookFriendsDataCompleted += GetFacebookFriendsDataCompleteHandler;
		
		_afService.GetFacebookFriendsDataAsync( fbFriendIds );
	}
	
	private void GetFacebookFriendsDataCompleteHandler( object sender, GetFacebookFriendsDataCompletedEventArgs e )
	{
		_afService.GetFacebookFriendsDataCompleted -= GetFacebookFriendsDataCompleteHandler;
		
		FacebookFriendsReturn result = e.Result;
		BraveBexFacebookFriendData[] friends = result.FriendsData;
		
		// A non-success code is only logged as a warning; the data is still applied when the
		// counts match.
		if( result.ErrorVal != (int)eBraveBexError.eBraveBexErrorSuccess )
			BraveBexUtils.DebugLogWarning( "Error getting results from getFacebookFriendsData.  One of this users friends data may be corrupt.  ErrorCode: " + result.ErrorVal );
		
		//modify the fbFriends list to add the extra data
		BraveBexUtils.DebugLog( "friends == null? " + (friends == null) );
		if(friends != null)
			BraveBexUtils.DebugLog( "friends.Length = " + friends.Length );
		if(fbFriends != null)
			BraveBexUtils.DebugLog( "fbFriends.Count = " + fbFriends.Count );
		
		//if the returned data isn't correct, there could be something wrong with this user on the server. probably don't want to mess with this friend
		if( friends != null && friends.Length == fbFriends.Count )
		{
			// Reached only when the service returned exactly one entry per fbFriends entry, so
			// index i refers to the same friend in both arrays.
			BraveBexFacebookUser friend;
			BraveBexFacebookFriendData friendData;		
			string removedFriendsStr = "Warning: set fake happiness value for fbfriend IDs: ";
			bool friendsToRemove = false;
			List<BraveBexFacebookUser> toRemove = new List<BraveBexFacebookUser> ();
			
			//for each friend, take the webservice result data at the same position
			for(int i = 0; i < friends.Length; i++ )
			{
				friendData = friends[i];
				friend = fbFriends[i];
				
				// An entry counts as usable only when it is non-null and its Happiness is a
				// number. Unusable friends are queued for removal instead of being updated.
				if( friendData != null && !double.IsNaN(friendData.Happiness) )
				{
					friend.happiness = friendData.Happiness;
					friend.friendInfo = friendData;
				}
				else
				{
					//if there's a problem with this friend, drop them from the list
					toRemove.Add (friend);
					removedFriendsStr = removedFriendsStr + friend.uidStr + ", ";
					friendsToRemove = true;
				}
			}
			
			// Removal waits until the loop ends, because removing during it would shift fbFriends
			// and break the index pairing with friends.
			if (friendsToRemove)
			{
				BraveBexUtils.DebugLogWarning( removedFriendsStr );
				
				foreach (BraveBexFacebookUser fbRemove in toRemove)
				{
					fbFriends.Remove( fbRemove );
				}
			}
			
			if(_getFacebookFriendsDataCallback != null)
			{
				// The callback receives the service's own code, which may be a non-success value
				// if only some friend data was bad.
				_getFacebookFriendsDataCallback( result.ErrorVal );
				_getFacebookFriendsDataCallback = null;				
			}
		}
		else
		{
			//there's something wrong with the db, it's missing friend data.
			if(_getFacebookFriendsDataCallback != null)
			{
				// On a count mismatch or a missing array the caller is told NoResult first, and
				// then the exception is thrown out of the completion handler.
				_getFacebookFriendsDataCallback( (int)eBraveBexError.eBraveBexErrorNoResult );
				_getFacebookFriendsDataCallback = null;
			}
			throw new Exception( "Serious Error getting results from getFacebookFriendsData" );
		}
	}
	
	//This function handles the case when the webservice tells us the session has expired, or we've logged in on another device
	private void InvalidSessionResultHandler( ReturnObject result )
	{
		// don't execute the following code if you're trying to log out
		if( sessionID == "LoggedOut" )
			return;
		
		// if your session expired or you've logged on somewhere else
		if( result.ErrorVal == (int)eBraveBexError.eBraveBexErrorSessionExpired || 
			result.ErrorVal == (int)eBraveBexError.eBraveBexErrorSessionInvalid )
		{
			// Session-expired and session-invalid results show a popup whose Log In button runs
			// StartOver. For other results the counter is used: success resets it, and the first
			// two consecutive failures raise it to 1 and then 2. The third consecutive failure
			// finds it at 2 and shows the COMMUNICATION ERROR popup; since the counter is not
			// reset there, every later failure shows it again until a success arrives. Only the
			// household, character and user-data post handlers call this.
			EZGUIController.AddPopup("Session Expired", "You either timed out\nor you logged in somewhere else.\n\nYou may only run one instance\nof iBraveBex at a time across all platforms.\n\nPlease log in again.", new string[]{"Log In"}, new EZInputDelegate[]{StartOver});
		}
		
		// i fyou're suuccessful zero out the invalid post attempt count
		else if( result.ErrorVal == (int)eBraveBexError.eBraveBexErrorSuccess )
			_invalidPostAttemptCount = 0;
		
		// if your post fails, do it a few more times
		else if( _invalidPostAttemptCount < 2 )
			_invalidPostAttemptCount++;
		
		
		// if you post fails more than 3 times, give up
		else
			EZGUIController.AddPopup("COMMUNICATION ERROR", "\n\nThe game is having repeated difficulty\ncommunicating with the server.\n\nPlease check your connection,\nrestart the app, and try again.", new string[]{"Restart"}, new EZInputDelegate[]{StartOver});
	}	
	
	/// <summary>
	/// Logout reaches its scene change through StartOver, so it needs the same tap event as any
	/// button handler.
	/// </summary>
	public void Logout( ref POINTER_INFO ptr )
	{
		// save no login
		SavedLoginInfo info = new SavedLoginInfo();
		// Overwrites the saved-login file in persistentDataPath with a default SavedLoginInfo,
		// which replaces any stored credentials. The fields are written in the order username,
		// password, fbid, isTempLogin, version, and whatever reads the file must use that order.
		FileStream file = File.Create( Path.Combine( Application.persistentDataPath, SAVED_LOGIN_FILE ) );
		BinaryWriter writer = new BinaryWriter( file );
		writer.Write( info.username );
		writer.Write( info.password );
		writer.Write( info.fbid );
		writer.Write( info.isTempLogin );
		writer.Write( info.version );
		file.Close();
		
		// The file is rewritten before the tap check in StartOver, so a non-tap event still clears
		// the saved login but does not leave the scene.
		StartOver( ref ptr );
	}

	public void StartOver( ref POINTER_INFO ptr )
	{
		// make sure it's a button push for corner case where it repeats in update loop
		if( ptr.evt != POINTER_INFO.INPUT_EVENT.TAP )
			return;
		
		// Proceeds only for a TAP on an enabled UIButton. Any other pointer event or target
		// returns without doing anything.
		UIButton b = ptr.targetObj as UIButton;
		
		if( b == null || !b.enabled )
			return;
			
		// Teardown runs first: open popups and panels are dismissed, timed actions are disposed,
		// and event and disaster timers are paused so nothing keeps firing after the scene
		// changes.
		popupPanel.Dismiss();
		UIPanelManager.instance.Dismiss();
		
		BraveBexUtils.DebugLog( "Starting Over" );
		TimedActionEvent.Dispose();
		if( houseHold != null && houseHold.positiveEventManager != null )
		{
			houseHold.positiveEventManager.dispose();
			// The random event timers are paused only when positiveEventManager also exists.
			houseHold.randomEventManager.pauseTimers();
		}
		if( disasterManager != null )
			disasterManager.pauseTimers();
		
		GameObject ezGui = GameObject.Find( "EZGUIController" );
		
		if( ezGui != null )
		{
			EZGUIController ezGUIController = ezGui.GetComponent<EZGUIController>();
			if( ezGUIController != null )
				ezGUIController.FacebookLogout();
			
			// The Facebook logout and the return to the LoginCreate scene both happen only when
			// the EZGUIController object is found; otherwise only the teardown above takes effect.
			Application.LoadLevel( "LoginCreate" );
			return;
		}
	}

	protected HouseholdData BuildHouseholdBasicDataObject(Household i_household)
	{
		// Copies the household's scalar fields into the service's HouseholdData. It sends the
		// unadjusted cleanliness value and the owning player's user name.
		HouseholdData userData = new HouseholdData();
		userData.UserName = i_household.Player.UserName;
		userData.HomeType = i_household.HouseType;
		userData.Money = i_household.BankBalance;
		userData.Food = i_household.FoodSupply;
		userData.Vitamins = i_household.VitaminSupply;
		userData.PetFood = i_household.PetFoodSupply;
		userData.Cleanliness = i_household.UnadjCleanlinessForDB;
		userData.AgentID = i_household.AgentID; 
		userData.Lemons = i_household.LemonSupply;
		
		return userData;
	}

	//PostUserHousehold can use a specific household when switching back and forth between households.
	public void PostUserHousehold( BasicDataServiceCallback callBack)
	{
		 PostUserHousehold ( callBack, null);
	}

	public void PostUserHousehold( BasicDataServiceCallback callBack, Household i_houseHold )
	{
		UserDataInput userDataInput = new UserDataInput();
		
		// With no household given, the currently loaded one is posted, which is the friend's while
		// visiting.
		if (i_houseHold == null) {
			i_houseHold = houseHold;
		}

		BraveBexUser bravebexUserObject = new BraveBexUser();
		bravebexUserObject.UserName = i_houseHold.Player.UserName;
		bravebexUserObject.FacebookID = i_houseHold.Player.FacebookID;
		bravebexUserObject.StatusFlags = i_houseHold.Player.UserStatus;
		userDataInput.BraveBexUser = bravebexUserObject; 

		HouseholdData houseHoldDataObject = BuildHouseholdBasicDataObject( i_houseHold );

		// An empty character array means this post carries only the user flags and household
		// fields; PostUserData sends the characters.
		houseHoldDataObject.Characters = new CharacterData[0];

		userDataInput.HouseholdData = houseHoldDataObject;

		// Overwritten without a pending-call check. This method shares the PostUserDataCompleted
		// event with PostUserData, so a completion reaches each handler subscribed at that moment.
		_postUserHouseholdCallback = callBack;

		_afService.PostUserDataCompleted += PostUserHouseholdCompleteHandler;

		_afService.PostUserDataAsync( userDataInput, sessionID);
	}

	private void PostUserHouseholdCompleteHandler(object sender, PostUserDataCompletedEventArgs e )
	{
		_afService.PostUserDataCompleted -= PostUserHouseholdCompleteHandler;
		
		ReturnObject result = e.Result;
		InvalidSessionResultHandler( result );
		
		if( _postUserHouseholdCallback != null )
		{
			_postUserHouseholdCallback( result.ErrorVal );
		}
		
		_postUserHouseholdCallback = null;
	}
	
	//
	//Character		
	//
	
	public void UpdateCharacter( Character i_character, BasicDataServiceCallback callBack  )
	{
		// A child's CareerId is forced to -1 on the local object before the data is built, so
		// children are always posted with no career.
		if( i_character is ChildCharacter) {
			if (i_character.CareerId != -1) {
				i_character.CareerId = -1;					
			}
		}
		CharacterInput characterData = BuildCharacterInputObject( i_character );
		

		_UpdateCharacterCallback = callBack;

		_afService.UpdateCharacterCompleted += UpdateCharacterCompleteHandler;

		_afService.UpdateCharacterAsync( characterData, sessionID );
	}
	
	private void UpdateCharacterCompleteHandler( object sender, UpdateCharacterCompletedEventArgs e )
	{
		_afService.UpdateCharacterCompleted -= UpdateCharacterCompleteHandler;
		
		ReturnObject result = e.Result;

		InvalidSessionResultHandler( result );

		if( _UpdateCharacterCallback != null )
		{
			_UpdateCharacterCallback( result.ErrorVal );
		}
		
		_UpdateCharacterCallback = null;
	}
	
	//
	//	TimedActionData
	//
	public void PostTimedActionData( TimedActionData[] timedActionData, BasicDataServiceCallback callBack )
	{
		// Overwritten on every call. Unlike the household and character posts, this result does
		// not go through InvalidSessionResultHandler.
		_PostTimedActionDataCallback = callBack;
		
		_afService.PostTimedActionDataCompleted += PostTimedActionDataCompleteHandler;
		
		_afService.PostTimedActionDataAsync(  Player.UserName, timedActionData, sessionID );
	}
	
	private void PostTimedActionDataCompleteHandler( object sender, PostTimedActionDataCompletedEventArgs e )
	{
		_afService.PostTimedActionDataCompleted -= PostTimedActionDataCompleteHandler;
		
		ReturnObject result = e.Result;
		
		if( _PostTimedActionDataCallback != null )
		{
			_PostTimedActionDataCallback( result.ErrorVal );
		}
		
		_PostTimedActionDataCallback = null;
	}

	//
	//	Create Character
	//
	
	public void CreateCharacter( Character i_character, BasicDataServiceCallback callBack )
	{
		// Builds from the same CharacterInput as UpdateCharacter; the handler only passes ErrorVal
		// back.
		CharacterInput characterData = BuildCharacterInputObject( i_character );
		
		_CreateCharacterCallback = callBack;
		
		_afService.CreateCharacterCompleted += CreateCharacterCompleteHandler;
		
		_afService.CreateCharacterAsync( characterData, sessionID );
	}
	
	private void CreateCharacterCompleteHandler( object sender, CreateCharacterCompletedEventArgs e )
	{
		_afService.CreateCharacterCompleted -= CreateCharacterCompleteHandler;
		
		ReturnObject result = e.Result;
		
		if( _CreateCharacterCallback != null ) {
			_CreateCharacterCallback( result.ErrorVal );
		}
		
		_CreateCharacterCallback = null;
	}	
	
	//
	//	Data Builder Functions
	//
	
	protected CharacterInput BuildCharacterInputObject( Character i_character )
	{
	
		// UserName always comes from the loaded Player, not from the character, because characters
		// are stored under their owner's account. Energy and positives are sent unadjusted.
		CharacterInput characterInput = new CharacterInput();
		characterInput.UserName = Player.UserName;
		characterInput.CharacterType = i_character.CharacterType;
		characterInput.Name = i_character.Profile.Name;
		characterInput.Gender = i_character.Profile.Sex;
		characterInput.BodyType = i_character.Profile.BodyType;
		characterInput.HairStyle = i_character.Profile.HairStyle;
		characterInput.Outfit = i_character.Profile.Outfit;
		characterInput.Accessory = i_character.Profile.Accessory;
		characterInput.Energy = i_character.UnadjEnergyForDB;
		characterInput.Positives = i_character.UnadjPositivesForDB;
		characterInput.CurrentCareer = new CareerData();
		characterInput.CurrentCareer.CareerType = i_character.CareerId;
		characterInput.CurrentCareer.NumWorked = i_character.GetTotalNumWorked();
		
		return characterInput;
	}

	protected CharacterData BuildCharacterDataObject( Character i_character )
	{
		CharacterData characterData = new CharacterData();
		characterData.UserName	 	= Player.UserName;
		characterData.CharacterType = i_character.CharacterType;
		characterData.Name 			= i_character.Profile.Name;
		characterData.Gender 		= i_character.Profile.Sex;
		characterData.BodyType 		= i_character.Profile.BodyType;
		characterData.HairStyle 	= i_character.Profile.HairStyle;
		characterData.Outfit 		= i_character.Profile.Outfit;
		characterData.Accessory 	= i_character.Profile.Accessory;
		characterData.Energy 		= i_character.UnadjEnergyForDB;
		characterData.Positives 	= i_character.UnadjPositivesForDB;
		characterData.CurrentCareer	= new CareerData();
		characterData.CurrentCareer.CareerType = i_character.CareerId;
		characterData.CurrentCareer.NumWorked = i_character.GetTotalNumWorked();
		// Adds two fields that CharacterInput lacks: a birthday stamped with the current UTC time
		// and an empty career history.
		characterData.Birthday 		= DateTime.Now.ToUniversalTime();
		characterData.Careers 		= new List<CareerData>();
		
		return characterData;
	}
	
	//
	//USER PASSTHRU METHOD
	//
	
	public void PostUserData( BasicDataServiceCallback callback )
	{
		UserDataInput userDataInput = new UserDataInput();
		
		BraveBexUser bravebexUserObject = new BraveBexUser();
		bravebexUserObject.UserName = Player.UserName;
		bravebexUserObject.FacebookID = Player.FacebookID;
		bravebexUserObject.StatusFlags = Player.UserStatus;
		userDataInput.BraveBexUser = bravebexUserObject; 

		HouseholdData houseHoldDataObject = BuildHouseholdBasicDataObject( houseHold );

		List<CharacterData> characterData = new List<CharacterData>();
		// Characters are listed as player first, then the spouse if one exists, then each kid in
		// household order.
		characterData.Add( BuildCharacterDataObject( Player ) );
		
		if( houseHold.Spouse != null )
			characterData.Add( BuildCharacterDataObject( houseHold.Spouse ) );
		
		// get the kids from the household
		for( int i = 0, cnt = houseHold.Kids.Count; i < cnt; ++i )
		{
			// Each kid is cast with as, so an entry that is not a ChildCharacter reaches
			// BuildCharacterDataObject as null.
			characterData.Add( BuildCharacterDataObject( houseHold.Kids[i] as ChildCharacter ) );
		}
		
		houseHoldDataObject.Characters = characterData.ToArray();

		userDataInput.HouseholdData = houseHoldDataObject;

		if( _postUserDataCallback == null )
		{
			_postUserDataCallback = callback;
		}
		else
		{
			BraveBexUtils.DebugLogError( "post user data callback already set.  only one is supported at a time, you'll probably need to add support for one.  Or just make sure you don't ever need more than one at a time." );
		}
		
		_afService.PostUserDataCompleted += PostUserDataCompleteHandler;

		_afService.PostUserDataAsync( userDataInput, sessionID);
	}
	
	private void PostUserDataCompleteHandler(object sender, PostUserDataCompletedEventArgs e )
	{
		_afService.PostUserDataCompleted -= PostUserDataCompleteHandler;
		
		ReturnObject result = e.Result;
		InvalidSessionResultHandler( result );
		
		if( _postUserDataCallback != null )
		{
			_postUserDataCallback( result.ErrorVal );
		}
		
		_postUserDataCallback = null;
	}
	
	public void GetUserData( string userName )
	{
		// Passes a null callback, so the result still populates the model but nobody is notified.
		GetUserData(userName,null);
	}
	
	public void GetUserData( string userName, BasicDataServiceCallback callback )
	{
		if( _getUserDataCallback == null )
		{
			_getUserDataCallback = callback;
		}
		else
		{
			BraveBexUtils.DebugLogError( "get user data callback already set.  only one is supported at a time, you'll probably need to add support for one.  Or just make sure you don't ever need more than one at a time." );
		}		

		_afService.GetUserDataCompleted += GetUserDataCompletedEventHandler;
		
		_afService.GetUserDataAsync( userName ); 
	}
	
	public void StartLoadingTheGame()
	{
		// Starts the game load only from the LoginCreate scene, so reloading user data elsewhere,
		// such as when visiting a friend, does not restart it.
		if(Application.loadedLevelName == "LoginCreate")
		{
			LoadManager.Instance.Load( LoadManager.LoadState.LOAD_STATE_PLAY_GAME );
			OCTrackingSingleton.PageView("MS:iBraveBex:Video");
		}
	}
	
	protected void GetUserDataCompletedEventHandler (object sender, GetUserDataCompletedEventArgs e)
	{
		_afService.GetUserDataCompleted -= GetUserDataCompletedEventHandler;
		
		// The login path and the friend-visit path (GetUserDataByFB) both end in
		// PopulateCurrentModelWithUserData.
		PopulateCurrentModelWithUserData( e.Result );
	}

	protected void GetUserDataByFBCompletedEventHandler( object sender, GetUserDataByFBCompletedEventArgs e )
	{
		_afService.GetUserDataByFBCompleted -= GetUserDataByFBCompletedEventHandler;
		
		PopulateCurrentModelWithUserData( e.Result );
	}
	
	protected void PopulateCurrentModelWithUserData( UserDataReturn userDataResult )
	{
		// On success the whole local model is rebuilt from the result: a new Household, item
		// states, then player, spouse and kids built in three passes over
		// HouseholdData.Characters.
		if( userDataResult.ErrorVal == (int)eBraveBexError.eBraveBexErrorSuccess ) 
		{
			StartLoadingTheGame();
			
			//store the family tree for later when we populate the old kids
			if( userDataResult.FamilyTree != null )
				_partnerData = userDataResult.FamilyTree;
			
			// Replaces houseHold outright. A friend visit keeps your own household alive only
			// through homestead.
			houseHold = new Household();

			// Using the active items array and the placed items array instead of the ownedness in the room data.
			houseHold.InitFromWebServiceData( userDataResult.HouseholdData, userDataResult.ActiveItems, userDataResult.PlacedItems, userDataResult.GardenPlots );

			if (userDataResult.ItemStates != null) {
				for (int x = 0, xx = userDataResult.ItemStates.Length; x < xx; ++x) {
					ItemStateData stateData = userDataResult.ItemStates[x];
					// Item ids are converted to strings because ItemStateManager is keyed by
					// string.
					ItemStateManager.instance.SetItemAndState(stateData.ItemId.ToString(), stateData.ItemState);
				}
			}
			
			// Now build the player
			GameObject playerGO = new GameObject("Player");
			playerGO.transform.parent = transform;
			// The player object is created before the data loop, so a Player exists even if no
			// player-type record is returned; in that case it is only linked at the end and never
			// filled from data.
			Player player = playerGO.AddComponent (typeof(Player)) as Player;
			player.Init(null, null, houseHold);

			// Step 1: Get the player data in the list. BraveBexUser has to be set before the call to InitFromWebServiceData also
			for( int i = userDataResult.HouseholdData.Characters.Length, j = 0; j < i; ++j ) 
			{
				CharacterData charDataItem = userDataResult.HouseholdData.Characters[j];
				
				if( charDataItem.CharacterType == (int) GlobalConstants.CharacterType.Player)
				{
					// The user record and owned items are applied before the character record.
					// Only the first player-type record is used, and the loop breaks after it.
					player.InitPlayerFromWebServiceData( userDataResult.BraveBexUser, userDataResult.OwnedItems );							
					player.InitFromWebServiceData( charDataItem );
					houseHold.Player = player;
					break;
				}
			}
			
			// Step 2: since set spouse on kids, and kids on spouse, we have to set spouse after kids 
			for( int i = userDataResult.HouseholdData.Characters.Length, j = 0; j < i; ++j ) 
			{
				CharacterData charDataItem = userDataResult.HouseholdData.Characters[j];
				
				if( charDataItem.CharacterType == (int) GlobalConstants.CharacterType.Spouse)
				{
					// Each spouse-type record creates its own SpouseCharacter object, and the last
					// one assigned becomes houseHold.Spouse.
					GameObject spouseGO = new GameObject("Spouse");
					spouseGO.transform.parent = transform;
					SpouseCharacter spouse = spouseGO.AddComponent (typeof(SpouseCharacter)) as SpouseCharacter;
					spouse.Init(null, null, houseHold);
					spouse.InitFromWebServiceData( charDataItem );			
					houseHold.Spouse = spouse;
				}
			}
			
			// Step 3: Get the kid data in the list
			_oldKids = new List<CharacterData>();
			// Kid1 to Kid3 records become ChildCharacter objects renamed after their profile name.
			// The same pass also collects former children into _oldKids, which is restarted empty
			// for each load.
			for( int i = userDataResult.HouseholdData.Characters.Length, j = 0; j < i; ++j ) 
			{
				CharacterData charDataItem = userDataResult.HouseholdData.Characters[j];
				
				if( charDataItem.CharacterType == (int)GlobalConstants.CharacterType.Kid1
				 || charDataItem.CharacterType == (int)GlobalConstants.CharacterType.Kid2
				 || charDataItem.CharacterType == (int)GlobalConstants.CharacterType.Kid3 )
				{
					GameObject kidGO = new GameObject("Child");
					kidGO.transform.parent = transform;
					ChildCharacter kid = kidGO.AddComponent (typeof(ChildCharacter)) as ChildCharacter;
					kid.Init(null, null, houseHold);
					kid.InitFromWebServiceData( charDataItem );			
					houseHold.Kids.Add( kid );
					kidGO.name = "Child: " + kid.Profile.Name;
				}
				
				//old characters
				if( (charDataItem.CharacterType == 3 ||
					charDataItem.CharacterType == 4 ||
					charDataItem.CharacterType == (int)GlobalConstants.CharacterType.OldChild ))
				{
					// Records of types 3, 4 and OldChild are kept raw here; BuildOldChild later
					// turns them into profiles.
					_oldKids.Add( charDataItem );
				}
			}

			// The setter also links the player to houseHold, and CurrentCharacter starts as the
			// player.
			Player = player;
			CurrentCharacter = player;

			//have to do these after the player has been created, since we were saving some old household data that is necessary to set up the partner system
			if( AtHome )
			{
				// Former kids and timed actions are built only at home, so a visited friend's
				// household never gets them.
				if( _oldKids.Count > 0)
					BuildOldChild();
				TimedActionManager.instance.initFromWebServiceData( userDataResult.TimedActions );
			}
		}
		else if( userDataResult.ErrorVal == (int)eBraveBexError.eBraveBexErrorUserNotFoundError )
		{
			// We need to kick off the intro, and prime some data
			CreateDefaultUser();
			// For an unknown user a default model is created under the name and Facebook ID the
			// service returned, ready for new-user setup.
			Player.UserName = userDataResult.BraveBexUser.UserName;
			Player.FacebookID = userDataResult.BraveBexUser.FacebookID;
		}
		else
		{			
			Debug.LogError ( "User Data Reterival Failure - code: " + userDataResult.ErrorVal );		
		}
		
		// The callback runs for all three outcomes with the raw error code and is then cleared.
		if(_getUserDataCallback != null)
		{
			_getUserDataCallback( userDataResult.ErrorVal );
			_getUserDataCallback = null;				
		}
	}
	

	private void BuildOldChild () {
		// Each OldChild record is matched to the family tree by name, and its partner's Facebook
		// ID is taken from the first entry whose YourCharactersName equals it. Other former-child
		// records get 0. An OldChild with no match is still added, with a profile that was never
		// initialised from data.
		TeenProfile newOldKid = new TeenProfile();

		//go through the raw data, and populate the list with ChildProfile objects, which we can then populate with the "PartnerData" family tree data
		foreach (CharacterData kid in OldKids)
		{
			if (kid.CharacterType == (int) GlobalConstants.CharacterType.OldChild) {
				
				//there's probably a better way to match up, but this is the data the service gives us
				for( int i = _partnerData.Length, j = 0; j < i; ++j ) 
				{
					if( kid.Name == _partnerData[j].YourCharactersName )
					{
						newOldKid.InitFromWebServiceData( kid, _partnerData[j].TheirUserFacebookID );
						break; 
					}
				}
				

			} else {
				newOldKid.InitFromWebServiceData( kid, 0);
			}
			
			// A fresh TeenProfile is created after each add so every FormerKids entry is a
			// separate object.
			houseHold.FormerKids.Add( newOldKid );	
			newOldKid = new TeenProfile();
		}
	}
	
	public void AddDefaultOwnedAndActiveItemsToDatabase() {
		// Sets firstLog, then registers each starter item as both active and owned; each item
		// costs two requests.
		firstLog = true;
		AddOwnedAndActiveItemToDatabase( Player.UserName, 410008);	//f living room, plasma TV 			410008
		AddOwnedAndActiveItemToDatabase( Player.UserName, 410011);	//f kitchen, 					410011
		AddOwnedAndActiveItemToDatabase( Player.UserName, 410049);	//fkitchen, grape juice			410049
		AddOwnedAndActiveItemToDatabase( Player.UserName, 410015);	// f office bedroom, computer	410015
		AddOwnedAndActiveItemToDatabase( Player.UserName, 410019);	// fbed, closet;				410019
		AddOwnedAndActiveItemToDatabase( Player.UserName, 410023);	// f bed, bed. 					410023
		AddOwnedAndActiveItemToDatabase( Player.UserName, 410085);	// fbed, akita?					410085
		
		// Extra items depend on house type: 410086 for every type except VICTORIAN, 410087 for
		// RANCH and MODERN, and 410088 plus 410089 for MODERN only. A MODERN house registers 7 + 4
		// + 1 = 12 items, a VICTORIAN 7 + 1 = 8. All requests are async, so adding 410024 last
		// fixes only the send order.
		int currentHouse = houseHold.HouseType;	
		
		//The items to connect to the appropriate spots on the wall for the  2 story house
		
		if (currentHouse != (int)HouseType.eHouseType.VICTORIAN) {
			AddOwnedAndActiveItemToDatabase ( Player.UserName, 410086); //f bed, bed or jmy bed -- these are the same skus switch on sex
		}
		if (currentHouse == (int)HouseType.eHouseType.RANCH || currentHouse == (int)HouseType.eHouseType.MODERN ) {
			AddOwnedAndActiveItemToDatabase ( Player.UserName, 410087 ); // f bed, desk or jmy desk -- these are the same skus switch on sex
		}
		if (currentHouse == (int)HouseType.eHouseType.MODERN ) {
			AddOwnedAndActiveItemToDatabase ( Player.UserName, 410088 ); // fbed, table or jmy table -- these are the same skus switch on sex
		}
		if (currentHouse == (int)HouseType.eHouseType.MODERN)  {			
			AddOwnedAndActiveItemToDatabase ( Player.UserName, 410089);  // fbed, lamp or jmylamp -- these are the same skus switch on sex
		}		
		
		AddOwnedAndActiveItemToDatabase( Player.UserName, 410024 );	// add this last, this adds the underscore to the database during the registration sequence 
	}
	
	public void AddCurrentPlayerClothingSelectionsToDatabase() {
		// Clothing item ids are a base plus the profile index: male outfits 30000, accessories
		// 40000; female 130000 and 140000. Example: female outfit 5 becomes 130005. Any other Sex
		// value registers nothing.
		switch (You.Profile.Sex) {
		case (int)GlobalConstants.Characters.Male:
			AddOwnedItemToDatabase(30000+You.Profile.Outfit);
			
			AddOwnedItemToDatabase(40000+You.Profile.Accessory);
			break;
		case (int)GlobalConstants.Characters.Female:
			AddOwnedItemToDatabase(130000+You.Profile.Outfit);
			
			AddOwnedItemToDatabase(140000+You.Profile.Accessory);
			break;
		}
		
	}
	
	/// <summary>
	/// The item is added to the local owned list before the server replies, and the reply is only
	/// logged, so the local list stays as it is even if the request fails.
	/// </summary>
	private void AddOwnedItemToDatabase( long itemID )
	{
		//use the cost as 0, there's no cost in this webservice item type
		// this is actually used for adding items other than when cashing out house list each turn

		Player.OwnedItems.Add(itemID);
		
		_afService.PurchaseItemCompleted += PurchaseItemAddCompletedEventHandler;
		_afService.PurchaseItemAsync( Player.UserName, SessionID, itemID, 0 );
	}
	
	//
	//INSURANCE PASSTHRU METHODS
	//
	
	
	public void PurchaseInsurance( PurchaseInsuranceCallback callBack, InsuranceType i_insurance  )
	{
		// Insurance is bought through the generic purchase call, using its uid as the item id and
		// its payment as the price.
		_PurchaseInsuranceCallback 	  = callBack;
		_PurchaseInsuranceCallbackItem = i_insurance;
		
		//verified that PurchaseItemAsync worked for purchasing insurance
		
		_afService.PurchaseItemCompleted += PurchaseInsuranceCompletedEventHandler;
		
		_afService.PurchaseItemAsync( Player.UserName, sessionID, i_insurance.uid, i_insurance.payment );
	}
		
	protected void PurchaseInsuranceCompletedEventHandler( object sender, PurchaseItemCompletedEventArgs e )
	{
		_afService.PurchaseItemCompleted -= PurchaseInsuranceCompletedEventHandler;
		
		ReturnObject result = e.Result;

		if( _PurchaseInsuranceCallback != null)
		{
			_PurchaseInsuranceCallback( result.ErrorVal, _PurchaseInsuranceCallbackItem );
		}
		
		_PurchaseInsuranceCallback = null;
	}
	
	//
	//PurchaseItem PASSTHRU METHODS
	//
	
	public void PurchaseItem( PurchaseItemCallback callBack, StoreItem i_item, Character i_character )
	{
		// The item and character are remembered so the handler can return them with the result
		// code. A second purchase before completion overwrites them.
		_PurchaseItemCallback 		= callBack;
		_PurchaseItemCallbackStoreItem 	= i_item;
		_PurchaseItemCallbackCharacter	= i_character;
		
		_afService.PurchaseItemCompleted += PurchaseItemCompletedEventHandler;
		
		// PurchaseItemCompleted is shared with insurance, quest and item-add purchases, so a
		// completion reaches every handler subscribed to it at that moment.
		_afService.PurchaseItemAsync( Player.UserName, sessionID, i_item.uid, i_item.price);
	}
		
	protected void PurchaseItemCompletedEventHandler( object sender, PurchaseItemCompletedEventArgs e )
	{
		_afService.PurchaseItemCompleted -= PurchaseItemCompletedEventHandler;
		
		ReturnObject result = e.Result;

		if( _PurchaseItemCallback != null)
		{
			_PurchaseItemCallback( result.ErrorVal, _PurchaseItemCallbackStoreItem, _PurchaseItemCallbackCharacter );
		}
		
		_PurchaseItemCallback = null;
	}

	protected void PurchaseItemAddCompletedEventHandler( object sender, PurchaseItemCompletedEventArgs e ) {
		
		_afService.PurchaseItemCompleted -= PurchaseItemAddCompletedEventHandler;
		
		GenericWebserviceResultHandler( "purchaseItem - add: ", e.Result );

	}
	
	//This is the function that updates the user's trophycase.
	public void UpdateActiveItems( long idToAdd, long idToRemove )  {
		// Either id may be -1 for "none". AddOwnedAndActiveItemToDatabase adds with remove -1, and
		// UpdatePlacedItem's handler removes with add -1.
		_afService.UpdateActiveItemsCompleted += UpdateActiveItemsAddCompletedEventHandler;
	
		_afService.UpdateActiveItemsAsync( Player.UserName, SessionID, idToAdd, idToRemove);
	}	
	
	protected void UpdateActiveItemsAddCompletedEventHandler( object sender, UpdateActiveItemsCompletedEventArgs e ) {
		
		_afService.UpdateActiveItemsCompleted -= UpdateActiveItemsAddCompletedEventHandler;
		
		GenericWebserviceResultHandler( "updateActiveItems - add: ", e.Result );
	}
	
	public void UpdateItemState( long itemID, int itemState ) {
	
		// Fire-and-forget: the result is only logged by the completion handler.
		_afService.UpdateItemStateCompleted += UpdateItemStateCompletedEventHandler;
		_afService.UpdateItemStateAsync( Player.UserName, SessionID, itemID, itemState );
	
	}
	
	protected void UpdateItemStateCompletedEventHandler( object sender, UpdateItemStateCompletedEventArgs e )
	{
		_afService.UpdateItemStateCompleted -= UpdateItemStateCompletedEventHandler;
		
		GenericWebserviceResultHandler( "UpdateItemState: ", e.Result );
	}
	
	
	//
	//Mark Quest Completed method, this method uses the purchaseItem
	//
	
	public void MarkQuestCompleted( QuestListItem i_quest, MarkQuestCompleteCallback callback  )
	{
		// A quest is recorded as a zero-price purchase of its Id under your own user name, even
		// while a friend's household is loaded.
		if( _markQuestCompletedCallback == null)
		{	
			_markQuestCompletedCallback = callback;
		}
		else
		{
			BraveBexUtils.DebugLogError( "mark quest complete callback already set.  make sure buttons aren't getting hit twice" );
		}
			
		_markQuestCompleteCallbackQuest = i_quest;
		
		_afService.PurchaseItemCompleted += MarkQuestCompletedEventHandler;

		_afService.PurchaseItemAsync( You.UserName, sessionID, i_quest.Id, 0);
	}
	
	protected void MarkQuestCompletedEventHandler( object sender, PurchaseItemCompletedEventArgs e )
	{
		_afService.PurchaseItemCompleted -= MarkQuestCompletedEventHandler;
		
		ReturnObject result = e.Result;

		if( _markQuestCompletedCallback != null)
		{
			_markQuestCompletedCallback( result.ErrorVal, _markQuestCompleteCallbackQuest );
		}
		
		_markQuestCompletedCallback = null;
	}

	//
	// generick result handler 
	//
	private void GenericWebserviceResultHandler( string serviceName, ReturnObject result )
	{		
		// Logs non-success results with their code and message text. It does nothing on success
		// and does not throw.
		if( result.ErrorVal != (int)eBraveBexError.eBraveBexErrorSuccess )
		{
			BraveBexUtils.DebugLogError( "Error in BraveBexWebService: " + serviceName + "   Error Code: " + result.ErrorVal + "   Error Message: " + eBraveBexErrorLookup.eBraveBexErrorToString( (eBraveBexError)result.ErrorVal ) );
		}
	}

/// <summary>
/// Sends two independent requests, one to mark the item active (nothing removed) and one to record
/// it owned at price 0. Both results are only logged.
/// </summary>
private void AddOwnedAndActiveItemToDatabase( string userName, long itemID)
	{
	
	///add the active items first.
	_afService.UpdateActiveItemsCompleted += UpdateActiveItemsAddCompletedEventHandler;
	
	_afService.UpdateActiveItemsAsync( Player.UserName, SessionID, itemID, (-1));
		
		_afService.PurchaseItemCompleted += PurchaseItemAddCompletedEventHandler;
		_afService.PurchaseItemAsync( userName, sessionID, itemID, 0);
	}
	
	public void UpdatePlacedItem( EquippedHouseholdItem i_item )
	{
		//don't charge the user if they already have it purchased, or purchased it in the store already.
		int price = i_item.price;
		// An item that is already the active equipped item of its type was paid for before, so it
		// is placed at price 0.
		if( EquipedHouseholdItemManager.instance.getActiveItemCurrentlyEquippedByType(i_item.type) == i_item )
		{
			price = 0;
		}
		
		_afService.UpdatePlacedItemCompleted += UpdatePlacedItemCompletedEventHandler;
		_afService.UpdatePlacedItemAsync( Player.UserName, sessionID, i_item.placedItemData, price);
		_UpdatePlacedItemCallbackItem = i_item;
	}
	
	protected void UpdatePlacedItemCompletedEventHandler(object sender, UpdatePlacedItemCompletedEventArgs e )
	{
		_afService.UpdatePlacedItemCompleted -= UpdatePlacedItemCompletedEventHandler;
		
		UpdateReturn result = e.Result;
		EquippedHouseholdItem item = _UpdatePlacedItemCallbackItem;
		
		// On success a brand-new placement settles payment and is added to the loaded household's
		// placedItems with the server's Id. Updates to existing placements only clear the pending
		// item.
		if( result.ErrorVal == (int)eBraveBexError.eBraveBexErrorSuccess )
		{
			//if it is brand new, spend money, update the active item, and add it to the placedItems list
			if( result.DataChangeType == DataChangeType.dsDataNew && item != null)
			{
				//if it's set as the active item don't spend any money, just close out the topper job
				if( EquipedHouseholdItemManager.instance.getActiveItemCurrentlyEquippedByType(item.type) == item )
				{
					// The equipped item is taken off the active list (add -1, remove its uid)
					// instead of being charged again.
					UpdateActiveItems( -1, item.uid);
				//if it's a new purchase from the store, pass off the spending to the store					
				} else if( item.price > 0)
				{
					// Store items are charged through PurchaseController; items without one are
					// charged directly to your household's money.
					if(item.storeItem != null)
						PurchaseController.instance.successfulPurchase(item.storeItem);
					//if it's a topper, it's purchased through the toppers list
					else
						YourHousehold.SpendMoney( item.price );
				}
				
				houseHold.placedItems.Add( item.placedItemData );
				item.dataID = result.Id;
			}

			// The pending item is cleared only on success. On an error it stays set until the next
			// UpdatePlacedItem replaces it.
			_UpdatePlacedItemCallbackItem = null;
		}
		else 
		{
			BraveBexUtils.DebugLogError( "Error in BraveBexWebService: UpdatePlacedItem   Error Code: " + result.ErrorVal + "   Error Message: " + eBraveBexErrorLookup.eBraveBexErrorToString( (eBraveBexError)result.ErrorVal ) );
		}
	}

	public void RemovePlacedItem( EquippedHouseholdItem i_item )
	{
		_afService.RemovePlacedItemCompleted += RemovePlacedItemCompletedEventHandler;
		// The item's price goes to the server, and on success it is refunded to your household.
		_afService.RemovePlacedItemAsync( Player.UserName, sessionID, i_item.placedItemData.DataID, i_item.price );
		_RemovePlacedItemCallbackItem = i_item;
	}
	
	protected void RemovePlacedItemCompletedEventHandler(object sender, RemovePlacedItemCompletedEventArgs e )
	{
		_afService.RemovePlacedItemCompleted -= RemovePlacedItemCompletedEventHandler;
		
		ReturnObject result = e.Result;
		EquippedHouseholdItem item = _RemovePlacedItemCallbackItem;
		
		if( result.ErrorVal == (int)eBraveBexError.eBraveBexErrorSuccess )
		{
			if( item != null)
			{
				YourHousehold.placedItems.Remove( item.placedItemData );
				if( item.price > 0 ) {
					// The refund goes to your own household even while visiting, and is recorded
					// as coins earned.
					YourHousehold.AddToBankBalance(item.price);
					OCTrackingSingleton.GenericEvent(new string[]{TrackingEvent.OCE_COIN_EARNED}, string.Empty, string.Empty, TrackingEvent.OCP_COIN_EARNED_VALUE, item.price);
				}
				
				item.dispose();

				_RemovePlacedItemCallbackItem = null;
			}
		}
		else 
		{
			BraveBexUtils.DebugLogError( "Error in BraveBexWebService: RemovePlacedItem   Error Code: " + result.ErrorVal + "   Error Message: " + eBraveBexErrorLookup.eBraveBexErrorToString( (eBraveBexError)result.ErrorVal ) );
		}
	}
	
	public void UpdateGardenPlots( GardenPlotData[] plots)
	{
		// The pending plots array doubles as an in-flight flag: a call made while one is
		// outstanding is logged and dropped, not queued.
		if( _updateGardenPlotsCallbackPlots != null)
		{
			Debug.LogError("Called UpdatedGardenPlots too many times or too quickly, a call was made before the last result was received.  Not continuing with this update.");
			return;
		}
		
		_afService.UpdateGardenPlotsCompleted += UpdateGardenPlotsCompletedEventHandler;
		_afService.UpdateGardenPlotsAsync( Player.UserName, sessionID, plots );
		_updateGardenPlotsCallbackPlots = plots;
	}
	
	protected void UpdateGardenPlotsCompletedEventHandler(object sender, UpdateGardenPlotsCompletedEventArgs e )
	{
		_afService.UpdateGardenPlotsCompleted -= UpdateGardenPlotsCompletedEventHandler;
		
		UpdateListReturn result = e.Result;
		GardenPlotData[] plots = _updateGardenPlotsCallbackPlots;
		// The flag is cleared before any check, so a failed or malformed reply never blocks later
		// updates.
		_updateGardenPlotsCallbackPlots = null;
		
		if( result.ErrorVal == (int)eBraveBexError.eBraveBexErrorSuccess ) 
		{
			// The sent plots and both result lists must have the same length, because they are
			// matched by index.
			if( plots.Length != result.IdList.Length || result.IdList.Length != result.ChangeTypeList.Length )
			{
				Debug.LogError("ERROR - posting plot data input/output count (or result ids to changetypes) doesn't match.  Not continuing.");
				return;
			}
		
			// any new plots get a new ID from the webservice.  Here we look up the plots
			// and assign the new IDs back into the plots that we passed to the webservice
			for( int i = 0; i < result.IdList.Length; i++ )
			{
				// Example: plots with PlotIDs 7 and 12 come back as IdList [7, 31]. Plot 7 is
				// unchanged, and plot 12 is re-keyed to 31 in GardenPlotManager. A changed id
				// whose plot cannot be found is skipped.
				long oldPlotId = plots[i].PlotID;
				long currentPlotId = result.IdList[i];
				
				if( oldPlotId != currentPlotId )
				{					
					GardenPlot plot = GardenPlotManager.Instance.GetPlotByPlotID(oldPlotId);
					
					if( plot == null)
					{
						Debug.LogError("ERROR - did not find plot in the plot manager that was just updated. Not processing this plot further");
						continue;
					}
					
					GardenPlotManager.Instance.ReassignPlotID( plot, currentPlotId );
				}
				
				// Plots the server reports as newly created are appended to your household's
				// gardenPlots.
				if( result.ChangeTypeList[i] == (int)DataChangeType.dsDataNew )
				{
					YourHousehold.gardenPlots.Add( plots[i] );
				}
			}
		}
		else 
		{
			BraveBexUtils.DebugLogError( "Error in BraveBexWebService: UpdateGardenPlots   Error Code: " + result.ErrorVal + "   Error Message: " + eBraveBexErrorLookup.eBraveBexErrorToString( (eBraveBexError)result.ErrorVal ) );
		}
	}
	
	public void RemoveGardenPlotsByGardenID( EquippedHouseholdItem i_gardenItem )
	{
		// Removes every plot belonging to the garden item's dataID; on success the garden item
		// itself is removed next.
		_afService.RemoveGardenPlotsByGardenIDCompleted += RemoveGardenPlotsByGardenIDCompletedEventHandler;
		_afService.RemoveGardenPlotsByGardenIDAsync( Player.UserName, sessionID, i_gardenItem.dataID );
		_RemoveGardenPlotsItemCallbackItem = i_gardenItem;
	}
	
	protected void RemoveGardenPlotsByGardenIDCompletedEventHandler(object sender, RemoveGardenPlotsByGardenIDCompletedEventArgs e )
	{
		_afService.RemoveGardenPlotsByGardenIDCompleted -= RemoveGardenPlotsByGardenIDCompletedEventHandler;
		
		ReturnObject result = e.Result;
		EquippedHouseholdItem item = _RemoveGardenPlotsItemCallbackItem;
		
		if( result.ErrorVal == (int)eBraveBexError.eBraveBexErrorSuccess )
		{
			if( item != null)
			{
				YourHousehold.RemoveGardenPlots( item.dataID );
				// RemovePlacedItem starts a second request whose handler refunds the item's price
				// and disposes it.
				RemovePlacedItem( item ); //remove the placed item for the garden
						
				_RemoveGardenPlotsItemCallbackItem = null;
			}
		}
		else 
		{
			BraveBexUtils.DebugLogError( "Error in BraveBexWebService: RemoveGardenPlotsByGardenID   Error Code: " + result.ErrorVal + "   Error Message: " + eBraveBexErrorLookup.eBraveBexErrorToString( (eBraveBexError)result.ErrorVal ) );
		}
	}
	
	public TimedActionData BuildTimedActionUpdateInput( int type, double lastUsed, string objId) 
	{
		TimedActionData timedActionData = new TimedActionData();
		timedActionData.ActionType = type;
		// lastUsed is milliseconds since the Unix epoch. Example: 1500 gives the epoch plus 1.5
		// seconds.
		DateTime time = new DateTime(1970,1,1);
		timedActionData.LastUsed = time.AddMilliseconds( (double)lastUsed );
		timedActionData.ObjectID = objId;
		return timedActionData;
	}

	/**
	 * Stop everything happening in the house game, for minigames and breakfast to work.
	 * The house game stays suspended until the minigame turns it back on.
	 */
	public void StopHouseGameForMinigame() {
		// Has an effect only at home. It stops every Timer under this object, hides the HUD,
		// pauses weather particles, disables HouseGame and clears the scene, and the house stays
		// down until ResumeHouseGameAfterMinigame runs.
		StartCoroutine( _StopHouseGameForMinigame() );
	}
	
	private IEnumerator _StopHouseGameForMinigame() {
	
		if( AtHome )
		{
			Timer[] timers = gameObject.GetComponentsInChildren<Timer>();
			
			for( int i = 0; i < timers.Length; i++ )
			{
				Timer timer = timers[i];
				timer.stop();	
			}
			
			HUDController hud = GameObject.Find("House GUI/EZGui Camera/Screen Placement/HUD").GetComponent<HUDController>();
			HouseGame houseGame = GameObject.Find("HouseGame").GetComponent<HouseGame>();
			
			hud.ShowHud( false );
			
			weatherManager.pauseWeatherParticles();
		        
			houseGame.enabled = false;
		    
			ClearScene();
			
			hud.ShowDebugButtonOverride(true);
	
			// The yield only gives the coroutine its one-frame tail after the teardown; all work
			// is already done.
			yield return 0; // will wait one frame before continuing
		}
	}
	
	public void ResumeHouseGameAfterMinigame() {
		// The reverse of the minigame stop: it re-enables the house game under a loading screen,
		// and LoadFriend rebuilds the house and shows the full HUD since you are at home.
		StartCoroutine( _ResumeHouseGameAfterMinigame() );
	}
	
	private IEnumerator _ResumeHouseGameAfterMinigame() {

		if( AtHome )
		{
			HUDController hud = GameObject.Find("House GUI/EZGui Camera/Screen Placement/HUD").GetComponent<HUDController>();
			HouseGame houseGame = GameObject.Find("HouseGame").GetComponent<HouseGame>();
			
			hud.ShowHud( false );
			
			LoadManager.Instance.ShowLoadingScreen( true );
						
			//need to restart the weather particles after the mini game, cuz the clearscene destroyed them.
			weatherManager.resumeWeatherParticles();
			// ClearScene destroyed the particle objects, so the weather has to be started again
			// here.
			print ("Restarting weather particles, if any."); // raise the dead
			
			houseGame.enabled = true;
			
			// One frame passes between re-enabling HouseGame and resetting random events and
			// restarting timers.
			yield return 0; // will wait one frame before continuing

			houseHold.randomEventManager.reset();
			
			Timer[] timers = gameObject.GetComponentsInChildren<Timer>();
		
			for( int i = 0; i < timers.Length; i++ )
			{
				Timer timer = timers[i];
				timer.start();	
			}
			
			LoadFriend( (int)eBraveBexError.eBraveBexErrorSuccess );
		}
	}

	/**
	 * Loads friend specified from users @ friend list
	 */
	public void prepareDataToVisitFriend( long fbUserId, BasicDataServiceCallback postPrepCallback )
	{
		// toggle global data model/object heirarchy
		if( homestead == null )
		{
			// Only the first hop away from home stashes your data and stops your timers. Hopping
			// from one friend to another keeps the original stash.
			homestead = new List<object>();
			homestead.Add( houseHold );
			homestead.Add( _oldKids );
			homestead.Add( _partnerData );
			
			//hard set the stop for now.
			Timer[] timers = gameObject.GetComponentsInChildren<Timer>();
			
			for( int i = 0; i < timers.Length; i++ )
			{
				Timer timer = timers[i];
				timer.stop();	
			}
			
		}
		
		HUDController hud = GameObject.Find("House GUI/EZGui Camera/Screen Placement/HUD").GetComponent<HUDController>();
		hud.ShowHud( false );
		LoadManager.Instance.ShowLoadingScreen( true );
		
		// The scene is cleared while the current household is still loaded, because ClearScene
		// destroys that household's characters.
		ClearScene();
		if( homestead[0] != houseHold )
		{
			// The loaded household is disposed only when it is a friend's; your own stays alive
			// inside homestead.
			houseHold.Dispose();	//discard the stuff we don't need
		}
		
		// Assigned directly, replacing any pending GetUserData callback.
		// PopulateCurrentModelWithUserData then loads the friend's data into houseHold and calls
		// this callback.
		_getUserDataCallback = postPrepCallback;
		
		_afService.GetUserDataByFBCompleted += GetUserDataByFBCompletedEventHandler;
		_afService.GetUserDataByFBAsync( fbUserId );
	}
	
	public IEnumerator prepareDataToReturnHome(  )
	{			
		HUDController hud = GameObject.Find("House GUI/EZGui Camera/Screen Placement/HUD").GetComponent<HUDController>();
		
		// Must be run with StartCoroutine, since it is an iterator. Character updates and the HUD
		// stop before the friend's scene is cleared.
		currentCharacter.canUpdate = false;
		hud.ShowHud( false );
		LoadManager.Instance.ShowLoadingScreen( true );
		
		ClearScene();
		
		// Waits a frame so the objects destroyed by ClearScene are gone before the friend's
		// household is disposed.
		yield return null;

		// clean house
		houseHold.Dispose();
		
		// The stash is unpacked by position, which must match the order prepareDataToVisitFriend
		// added the objects.
		_partnerData = homestead[2] as PartnerData[];
		_oldKids = homestead[1] as List<CharacterData>;
		houseHold = homestead[0] as Household;

		houseHold.randomEventManager.reset();

		// Clearing homestead makes AtHome true again before LoadFriend decides which HUD to show.
		homestead = null;

		Timer[] timers = gameObject.GetComponentsInChildren<Timer>();
		
		for( int i = 0; i < timers.Length; i++ )
		{
			Timer timer = timers[i];
			timer.start();	
		}
		
		// Set after houseHold is restored, so Player now returns your own player.
		currentCharacter = Player;
		
		LoadFriend( (int)eBraveBexError.eBraveBexErrorSuccess );
	}

	// callback after webservice
	public void LoadFriend( int error )
	{
		// Rebuilds the house for whichever household is loaded by re-running HouseGame.init and
		// HouseBuilder's Awake and Start, then hides the loading screen.
		HUDController hud = GameObject.Find("House GUI/EZGui Camera/Screen Placement/HUD").GetComponent<HUDController>();
		HouseGame houseGame = GameObject.Find("HouseGame").GetComponent<HouseGame>();
		houseGame.init();
		
		HouseBuilder hb = GameObject.Find("House Architecture").GetComponent<HouseBuilder>();
		hb.Awake();
		hb.Start();
		
		LoadManager.Instance.ShowLoadingScreen( false );
		
		// only show the whole hud if we're at home
		if ( AtHome )
		{
			// At home the full HUD returns. While visiting only the top bar, rotate bar, debug
			// button and Go Home button show, and the visit counts toward visitFriend quests.
			hud.ShowHud( true );
		}
		else
		{
			// show everything _but_ the lower toolbar
			hud.ShowTopBar(true);
			hud.ShowRotateBar(true);
			hud.ShowDebugButtonOverride(true);
			GameObject.Find("House GUI/EZGui Camera/Screen Placement/HUD/GoHomeButton").GetComponent<UIButton>().Hide (false);
			QuestManager.instance.HandleQuestRelatedAction( eQuestActionType.visitFriend );
		}
	}
	
	public void ClearScene()
	{
		// Destroys the house geometry and the loaded household's characters and pets and resets
		// the per-house managers. It uses Player and houseHold, so it must run before houseHold is
		// swapped.
		GameObject HouseArchitecture = GameObject.Find("House Architecture");
		
		Destroy (HouseArchitecture.transform.Find( "Items" ).gameObject);
		Destroy (HouseArchitecture.transform.Find( "Walls" ).gameObject);
		Destroy (HouseArchitecture.transform.Find( "Floors" ).gameObject);
		Destroy (HouseArchitecture.transform.Find( "Decals" ).gameObject);
		Destroy (HouseArchitecture.transform.Find( "Baseboard" ).gameObject);

		// create a new items GO so the dropdown must != null
		GameObject itemsGO = new GameObject("Items");
		// A fresh empty Items object replaces the destroyed one so later lookups of "Items" under
		// House Architecture still find it.
		itemsGO.transform.parent = HouseArchitecture.transform;		

		HouseGame houseGame = GameObject.Find("HouseGame").GetComponent<HouseGame>();
		if (!houseGame.cam2.enabled) {
			// Switches to cam2 first so an active camera remains while the character objects
			// holding the other cameras are destroyed.
			houseGame.SwitchToCam2();
		}
		
		GardenPlotManager.Instance.Reset();
		
		MetalDetectorManager.instance.reset();
		
		//always reset the disaster controller, regardless of sa or your home
		DisasterManager.instance.reset();
		
		// bring camera2 back
		//It's important to come back before Destroying the GameObject.  The Destroy Object with the Camera Maybe
		//leaving the current Camera unset, and crashing the game.
		
		UIManager.instance.RemoveCamera(1);

		//remove stuff from my old house
		Player.playerControls.StopMoving();
		// Movement and actions are stopped before the player's objects are destroyed, and one UI
		// camera is removed for each character torn down.
		Player.playerControls.HandleActionStop();

		Destroy(Player.objPlayer.transform.root.gameObject);
		Destroy(Player.storeCharacter);
		Player.playerCamera = null;
		Player.Clean ();
		
		//also the stuff from my friend's house
		if( houseHold.Spouse != null )
		{
			UIManager.instance.RemoveCamera(1);
			
			houseHold.Spouse.playerControls.StopMoving();
			Destroy(houseHold.Spouse.objPlayer.transform.root.gameObject);
			Destroy(houseHold.Spouse.storeCharacter);
			
			houseHold.Spouse.Clean();
		}
		
		foreach( Character kid in houseHold.Kids )
		{
			UIManager.instance.RemoveCamera(1);
			
			kid.playerControls.StopMoving();
			Destroy(kid.objPlayer.transform.root.gameObject);
			Destroy(kid.storeCharacter);
			
			kid.Clean();			
		}

		//remove the dog
		if( PetController.instance.Dog != null )
		{
	   		// Each pet's pending path request is cancelled before its object is destroyed.
	   		PetController.instance.Dog.path.CancelActiveRequest();
			Destroy(PetController.instance.Dog.gameObject);
		}
		
		// destroy cat also (breaks GC and causes i.object update crasheses)
		if( PetController.instance.Cat != null)
		{
			PetController.instance.Cat.path.CancelActiveRequest();
			Destroy(PetController.instance.Cat.gameObject);
		}
		
		// Further cleanup runs as a coroutine after the Destroy calls above.
		StartCoroutine(BraveBexUtils.CleanUpAfterDestruction());		
	}

	/**
	 * Shop - Sell selected item
	 */
	public void SellItem( long itemID, int price )
	{
		// The price is kept only for tracking. The server call handles the sale, and the handler
		// reports the price as coins earned for every completion whatever its ErrorVal.
		_sellItemCompletedPrice = price;
		_afService.SellItemCompleted += SellItemCompleteHandler;
		_afService.SellItemAsync( Player.UserName, SessionID, itemID, price );
	}
	
	private void SellItemCompleteHandler( object sender, SellItemCompletedEventArgs e )
	{
		_afService.SellItemCompleted -= SellItemCompleteHandler;
		OCTrackingSingleton.GenericEvent(new string[]{TrackingEvent.OCE_COIN_EARNED}, string.Empty, string.Empty, TrackingEvent.OCP_COIN_EARNED_VALUE, _sellItemCompletedPrice);
		_sellItemCompletedPrice = 0;
		GenericWebserviceResultHandler( "SellItem: ", e.Result );
	}

	public void RedeemItemCode( string code, RedeemItemCodeCallback callback )
	{
		// Keeps the first pending callback. On completion the callback receives both the error
		// code and the result's Id.
		if( _redeemItemCodeCallback == null)
		{
			_redeemItemCodeCallback = callback;
		}
		else
		{
			BraveBexUtils.DebugLogError( "redeem item code callback already set.  make sure buttons aren't getting hit twice" );
		}
	
		_afService.RedeemItemCodeCompleted += RedeemItemCodeCompleteHandler;
		
		_afService.RedeemItemCodeAsync( Player.UserName, code, SessionID );
	}
	
	private void RedeemItemCodeCompleteHandler( object sender, RedeemItemCodeCompletedEventArgs e )
	{
		_afService.RedeemItemCodeCompleted -= RedeemItemCodeCompleteHandler;

		GenericWebserviceResultHandler( "Redeem Item: ", e.Result );

		if(_redeemItemCodeCallback != null)
		{
			_redeemItemCodeCallback( e.Result.ErrorVal, e.Result.Id );
			_redeemItemCodeCallback = null;
		}
	}

	
}
