/// <summary>
/// Holds audio keys as string constants, grouped by area, so callers share one spelling per clip;
/// nothing here loads or plays sound. Because they are const, each value is compiled into its
/// callers, so changing a string requires rebuilding every assembly that uses it.
/// </summary>
public class SoundType {
	
	/// <summary>
	/// Ambient and activity effects all use the bravebex_sfx_ prefix followed by a capitalized
	/// word; SWEEPING_02 adds a second sweeping variant.
	/// </summary>
	public const string CAT = "bravebex_sfx_Cat";
	public const string DANCE = "bravebex_sfx_Dance";
	public const string DISASTER = "bravebex_sfx_Disaster";
	public const string DOG = "bravebex_sfx_Dog";
	public const string EAT = "bravebex_sfx_Eat";
	public const string JACUZZI = "bravebex_sfx_Jacuzzi";
	public const string MARRIAGE = "bravebex_sfx_Marriage";
	public const string MONEY = "bravebex_sfx_Money";
	public const string POOL = "bravebex_sfx_Pool";
	public const string RAKING = "bravebex_sfx_Raking";
	public const string SHOWER = "bravebex_sfx_Shower";
	public const string SWEEPING = "bravebex_sfx_Sweeping";
	public const string SWEEPING_02 = "bravebex_sfx_Sweeping02";
	public const string TREADMILL = "bravebex_sfx_Treadmill";
	public const string TV = "bravebex_sfx_TV";
	public const string TYPING = "bravebex_sfx_Typing";
	/// <summary>
	/// Interface keys use bravebex_ui without the sfx segment, numbered 01 to 04, then alert and
	/// button pairs.
	/// </summary>
	public const string UI_01 = "bravebex_ui01";
	public const string UI_02 = "bravebex_ui02";

    public const string UI_03 = "bravebex_ui03";
    public const string UI_04 = "bravebex_ui04";

    public const string UI_ALERT_01 = "bravebex_ui_Alert01";
    public const string UI_ALERT_02 = "bravebex_ui_Alert02";
    public const string UI_BUTTON_01 = "bravebex_ui_Button01";
    public const string UI_BUTTON_02 = "bravebex_ui_Button02";
	
	public const string OOH = "bravebex_sfx_ooh";
	public const string AAH = "bravebex_sfx_aah";

    /// <summary>
    /// MUSIC holds the same four strings as MUSIC_1 to MUSIC_4, with MUSIC[0] equal to MUSIC_1; it
    /// is a static array rather than const, so an assignment into it changes the list seen by every
    /// caller while the constants stay as they are.
    /// </summary>
    public static string[] MUSIC = { "bravebex_01", "bravebex_02", "bravebex_03", "bravebex_04" };
    public const string MUSIC_1 = "bravebex_01";
    public const string MUSIC_2 = "bravebex_02";
    public const string MUSIC_3 = "bravebex_03";
    public const string MUSIC_4 = "bravebex_04";

    public const string ICE_CREAM_TRUCK = "bravebex_sfx_IceCreamTruck";
    public const string COINS = "bravebex_sfx_Coins";

    public const string GARDENING = "bravebex_sfx_Gardening";

    /// <summary>
    /// Three detector keys, ordered from the base key through closer to closest.
    /// </summary>
    public const string METAL_DETECTING = "bravebex_sfx_MetalDetector";
    public const string METAL_DETECTING_CLOSER = "bravebex_sfx_MetalDetectorCloser";
    public const string METAL_DETECTING_CLOSEST = "bravebex_sfx_MetalDetectorClosest";

    /// <summary>
    /// From here down, keys drop the bravebex prefix and take a lowercase minigame word instead,
    /// such as driving, circuit, fashion, jewelry, jigsaw, number or wordfind; click, losegame,
    /// mouseover, play, timer and wingame carry no prefix.
    /// </summary>
    public const string COLLECT_SAFETY_POINT = "driving_collect_safety_point";
    public const string CRASH = "driving_crash";
    public const string ENGINE_START = "driving_engine_start";
    public const string ENGINE_REV = "driving_engine_rev";
    public const string DRIVING_SUCCESS = "driving_success";
    public const string DRIVING_FAILURE = "driving_failure";

    public const string CIRCUIT_ANIMATION = "circuit_Animation";
    public const string CIRCUIT_CONNECTION = "circuit_Connection";
    public const string CIRCUIT_ROLLOVER = "circuit_Rollover";
    public const string CIRCUIT_ROTATE = "circuit_Rotate";
    public const string CLICK = "click";

    public const string FASHION_CORRECTCLOTHING = "fashion_Correctclothing";
    public const string FASHION_MISSINGCLOTHING = "fashion_Missingclothing";
    public const string FASHION_NEWRACK = "fashion_Newrack";
    public const string FASHION_PICKUPCLOTHING = "fashion_Pickupclothing";
    public const string FASHION_PLACECLOTHING = "fashion_Placeclothing";

    public const string JEWELRY_CLICK = "jewelry_Click";
    public const string JEWELRY_MATCH = "jewelry_Match";
    public const string JEWELRY_ROLLOVER = "jewelry_Rollover";
    public const string JEWELRY_SWIPE = "jewelry_Swipe";

    public const string JIGSAW_PICKUP = "jigsaw_Pickup";
    public const string JIGSAW_PLACECORRECT = "jigsaw_Placecorrect";
    public const string JIGSAW_PLACEWRONG = "jigsaw_Placewrong";
    public const string LOSEGAME = "losegame";

    public const string MOUSEOVER = "mouseover";

    public const string NUMBER_BUST = "number_Bust";
    public const string NUMBER_CLICK = "number_Click";
    public const string NUMBER_MATCH = "number_Match";
    public const string NUMBER_ROLLOVER = "number_Rollover";

    public const string PLAY = "play";

    public const string TIMER = "timer";

    public const string WINGAME = "wingame";

    public const string WORDFIND_CLICK = "wordfind_Click";
    public const string WORDFIND_CORRECT = "wordfind_Correct";
    public const string WORDFIND_INVALID = "wordfind_Invalid";
    public const string WORDFIND_ROLLOVER = "wordfind_Rollover";
    public const string WORDFIND_SHUFFLE = "wordfind_Shuffle";
}
