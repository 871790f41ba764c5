/// <summary>
/// Groups catalogue item ids into categories such as cars, boats and pools, and names a few fixed
/// locations.
/// </summary>
public class ItemOwnType 
{
    // ------------------ TYPES OF ITEMS -------------------- //
    public static string[] PLATE_ORDER = new string[] {"NE", "SW", "SE", "NW", "S2", "N2"};

    /// <summary>
    /// Constants without an access modifier are private, so these ids are reachable only through
    /// the arrays below.
    /// </summary>
    const long CAR_1              = 430002;
    const long CAR_2              = 430003;
    /// <summary>
    /// Each read builds a new array, so a caller that changes its copy does not affect other
    /// callers.
    /// </summary>
    public static long[] cars
    {
        get { return new long[] {CAR_1, CAR_2}; }
    }

    const long BOAT_1             = 430000;
    public static long[] boats
    {
        get { return new long[] {BOAT_1}; }
    }

    const long MOTORCYLE_1        = 430001;
    const long MOTORCYLE_2        = 430004;
    const long MOTORCYLE_3        = 430006;
    public static long[] motorcycles
    {
        get { return new long[] {MOTORCYLE_1, MOTORCYLE_2, MOTORCYLE_3}; }
    }

    const long POOL_1             = 410005;
    const long POOL_2             = 410027;
    public static long[] pools
    {
        get { return new long[] {POOL_1, POOL_2}; }
    }

public const long DELUXE_GRILL = 410051;
/// <summary>
/// Unlike DELUXE_GRILL and GARDEN_FOUR_PLOT, the treadmill, TV, bed and sofa ids belong to no
/// category array here.
/// </summary>
public const long TREADMILL = 410013;
public const long TREADMILL_2 = 410060;
public const long FLAT_SCREEN_TV = 410026;
public const long CANOPY_BED = 410014;
public const long VICTORIAN_SOFA = 410021;
public const long GARDEN_FOUR_PLOT = 410156;

    public static long[] grills
    {
        get { return new long[] { DELUXE_GRILL }; }
    }

    public static long[] plantGardens
    {
        get { return new long[] { GARDEN_FOUR_PLOT }; }
    }

    // locationName, saved in the xml file. used by the houseCanvas to name its gameobjects. there is one of these for each disaster type.
    public const string DINING_SET = "DinningSet";
    public const string GRILL_TYPE = "Grill";
    public const string STOVE_TYPE = "Stove";
    public const string SINK = "sink";
} //end ItemOwnType
