/// <summary>
/// Holds string constants for analytics names, plus a small wrapper around one event string. The
/// constants fall into groups: internal event keys, minigame keys, page names of the kind PageView
/// sends (Initialize sends OCPV_PRE_LOADING_SCREEN), event codes for GenericEvent, purchase and
/// action labels, product prefixes that take an appended value, and connection-status labels. An
/// instance only stores the string given to its constructor and returns it through Type.
/// </summary>
public class TrackingEvent
{
	#region Genereal Tracking Enums
	//These are the event strings we use internally.  They will be mapped to the odd naming conventions
	//of the individual tracking services.
	
	public const string ENTRANCE = "entrance";
	/// <summary>
	/// These are const, so each referencing assembly has the literal compiled in; after a value
	/// changes, assemblies built earlier keep the old string until they are rebuilt.
	/// </summary>
	public const string FACEBOOK_CONNECT = "facebookConnect";
	public const string LOGIN = "login";
	public const string SIGN_UP = "signUp";
	public const string FAST_SIGN_UP = "fastSignUp";
	public const string FAST_SIGN_UP_CONVERSION = "fastSignUpConversion";
	public const string GAME_LOADED = "gameLoaded";
	public const string FRIEND_VISIT = "friendVisit";
	public const string OPEN_INSURANCE_SCREEN = "openInsuranceScreen";
	public const string INSURANCE_CLAIM_FILED = "insuranceClaimFiled";
	public const string HOUSE_ITEM_PURCHASE = "houseItemPurchase";
	public const string MARRIAGE = "marriage";
	public const string CHILD_ADOPTED = "childAdopted";
	public const string FACEBOOK_GIFT_SENT = "facebookGiftSent";
	public const string CLICK_TO_BRAVEBEX_COM = "clickToBravebexCom";
	public const string CLICK_LOADING_VIDEO = "clickLoadingVideo";
	public const string CLICK_INVITE_FBFRIEND = "clickInviteFBFriend";
	#endregion Genereal Tracking Enums
	
	#region Minigame Events
 	/// <summary>
 	/// Several values differ from their constant names, e.g. MINIGAME_PLAY is "minigamePlayNew", so
 	/// match reported data against the value, not the name.
 	/// </summary>
 	public const string MINIGAME_PLAY = "minigamePlayNew";
	public const string MINIGAME_PLAY2 = "minigamePlay2";
	public const string MINIGAME_SKIP = "minigameSkipNew";
	public const string MINIGAME_SKIP2 = "minigameSkip2";
	public const string MINIGAME_FINISH = "minigameFinish";
	public const string MINIGAME_REPLAY = "minigameReplay";
	
	public const string GARDENING_PURCHASE = "gardeningPurchase";
	public const string GARDENING_SALE = "gardeningSale";
	public const string GARDENING_MAINTENANCE = "gardeningMaintenance";
	public const string GARDENING_SEND_SEED = "gardeningSendSeed";
	public const string GARDENING_SEND_BOUQUET = "gardeningSendBouquet";
	public const string GARDENING_HARVEST = "gardeningHarvest";
	
	public const string DRIVING_GAME_OPEN = "drivingGameOpen";
	public const string DRIVING_GAME_DESTINATION_CHOSEN = "drivingGameDestinationChosen";
	public const string DRIVING_GAME_FUEL = "drivingGameFuel";
	public const string DRIVING_GAME_QUIT_MID_LEVEL = "drivingGameQuitMidLevel";
	public const string DRIVING_GAME_WIN = "drivingGameWin";
	public const string DRIVING_GAME_LOSE = "drivingGameLose";
	
	public const string ATTIC_GAME_START = "atticGameStart";
	public const string ATTIC_GAME_PLAY = "atticGamePlay";
	public const string ATTIC_GAME_QUIT_MID_LEVEL = "atticGameQuitMidLevel";
	public const string ATTIC_GAME_DONE = "atticGameDone";
	
	public const string APPRAISAL_GAME_PLAY = "appraisalGamePLAY";
	public const string APPRAISAL_GAME_QUIT_MID_LEVEL = "appraisalGameQuitMidLevel";
	public const string APPRAISAL_GAME_DONE = "appraisalGameDone";
	public const string APPRAISAL_REPLAY_FOR_REWARD = "appraisalReplayForReward";
	public const string APPRAISAL_REPLAY_FOR_FUN = "appraisalReplayForFun";
	public const string APPRAISAL_GAME_EXIT = "appraisalGameExit";
	
	public const string HOG_GAME_START = "hogGameStart";
	public const string HOG_GAME_PLAY = "hogGamePlay";
	public const string HOG_GAME_QUIT_MID_LEVEL = "hogGameQuitMidLevel";
	public const string HOG_GAME_DONE = "hogGameDone";

	public const string DQ_START_DREAMING = "dqStartDreaming";
	public const string DQ_DONE = "dqDone";
	public const string DQ_TASK_COMPLETE = "dqTaskComplete";

	public const string DQ_DREAM_COMPLETE = "dqDreamComplete";
	#endregion
	
	#region Adobe Page View Event Names
	/// <summary>
	/// Page names share one colon-separated prefix; PageView sends the name unchanged to trackState
	/// and mirrors it as the action of an "OCPgView" event.
	/// </summary>
	public const string OCPV_PRE_LOADING_SCREEN = "MS:iBraveBex:Loading";
	public const string OCPV_GAME_LOADED = "MS:iBraveBex:Splash";
	public const string OCPV_LOGIN_SCREEN = "MS:iBraveBex:Connect";
	public const string OCPV_MAIN_LOADING_SCENE = "MS:iBraveBex:Video";
	public const string OCPV_NEWSPAPER = "MS:iBraveBex:Instructions";
	public const string OCPV_GAME_FULLY_STARTED = "MS:iBraveBex:Game";

	#endregion Adobe Page View Tracking Portion
	
	#region Adobe Event Names
	/// <summary>
	/// Codes meant for GenericEvent's i_events array, which joins them with commas; the numbers are
	/// not in order (OCE_COIN_SPENT is event35), so refer to them by constant.
	/// </summary>
	public const string OCE_ASK_YOUR_AGENT_PRESSED = "event7";
	public const string OCE_GAME_ACTION = "event8";
	public const string OCE_USER_REGISTERS = "event9";
	public const string OCE_USER_LOGIN = "event10";
	public const string OCE_INVITE_FRIEND_PRESSED = "event11";
	public const string OCE_PLAY_GAME_PRESSED = "event51";
	public const string OCE_COIN_EARNED = "event52";
	public const string OCE_COIN_SPENT = "event35";
	#endregion Event names
	
	#region Adobe Google Analytics Combined Names
	/// <summary>
	/// Labels in the same prefix:label form as OCTrackingSingleton.EVENT_PRIME_65_INVITE_FRIENDS.
	/// </summary>
	public const string OCGA_HOUSE_ITEM_PURCHASE = "iBraveBex:House Item Purchase";
	public const string OCGA_PET_PURCHASE = "iBraveBex:Pet Purchase";
	public const string OCGA_CLOTHING_ITEM_PURCHASE = "iBraveBex:Clothing Item Purchase";
	public const string OCGA_GROCERY_ITEM_PURCHASE = "iBraveBex:Grocery Item Purchase";
	public const string OCGA_WALLPAPER_PURCHASE = "iBraveBex:Wallpaper Item Purchase";
	public const string OCGA_REAL_ESTATE_PURCHASE = "iBraveBex:Real Estate Purchase";
	public const string OCGA_UNKNOWN_PURCHASE = "iBraveBex:Other Purchase";
	public const string OCGA_INSURANCE_PURCHASE = "iBraveBex:Insurance Purchase";
	public const string OCGA_MARRIAGE = "iBraveBex:Marriage";
	public const string OCGA_CLAIM_FILED = "iBraveBex:Claim Filed";
	public const string OCGA_ADOPTION = "iBraveBex:Adoption";
	public const string OCGA_GIFT_SENT = "iBraveBex:Gift Sent";
	public const string OCGA_VISIT_FRIEND = "iBraveBex:Visit Friend";
	#endregion Combined Variables
	
	#region Omniture Products
	/// <summary>
	/// These are concatenated at compile time into ";;;;event52=" and ";;;;event35="; GenericEvent
	/// appends i_value to i_products only when i_products is non-empty and the value is not NaN, so
	/// 25 spent coins give ";;;;event35=25".
	/// </summary>
	public const string OCP_COIN_EARNED_VALUE = ";;;;"+OCE_COIN_EARNED+"=";
	public const string OCP_COIN_SPENT_VALUE = ";;;;"+OCE_COIN_SPENT+"=";
	#endregion
	
	#region Connection Status
	/// <summary>
	/// When passed as GenericEvent's i_connectionStatus, the label is stored under eVar53 and
	/// appended to the game action for the mirrored label, e.g. "buy" plus "Other" gives
	/// "buyOther".
	/// </summary>
	public const string OCCS_FACEBOOK = "Facebook Connect";
	public const string OCCS_OTHER = "Other";
	#endregion
	
	private string _type = string.Empty;

	/// <summary>
	/// Any string is accepted, null included, and nothing checks it against the constants above;
	/// Type returns it unchanged.
	/// </summary>
	public TrackingEvent(string i_type)
	{
		_type = i_type;
	}
	
	public string Type
	{
		get
		{
			return _type;
		}
	}
}
