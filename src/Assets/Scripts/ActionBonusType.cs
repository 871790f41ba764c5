/// <summary>
/// Defines a closed set of 32 action bonuses as static instances, each with a name, an array slot
/// and an optional action type string. initFromXML must run before any lookup. It places every
/// static into a 32-slot array by its index, then walks the XML nodes, matches each one by name and
/// copies in its statistic and value attributes. Unknown names are logged and skipped.
/// getBonusByName and getBonusByType then scan that array for the first match on name or on action
/// type.
/// </summary>
public class ActionBonusType
{
    public static ActionBonusType BUY_PET = new ActionBonusType("buyPet",0);
    public static ActionBonusType INTERACT_WITH_PET = new ActionBonusType("interactWithPet",1,eActionType.INTERACT_WITH_PET);
    public static ActionBonusType GET_MARRIED = new ActionBonusType("getMarried",2);
    public static ActionBonusType BUY_HOME_UPGRADE = new ActionBonusType("buyHomeUpgrade",3);
    public static ActionBonusType HAVE_CHILD = new ActionBonusType("haveChild",4);
    public static ActionBonusType SWEEP = new ActionBonusType("sweep",5,eActionType.SWEEP);
    public static ActionBonusType GARDEN = new ActionBonusType("garden",6,eActionType.GARDENING);
    public static ActionBonusType RAKE = new ActionBonusType("rake",7,eActionType.RAKE);
    public static ActionBonusType ZEN_RAKE = new ActionBonusType("zenRake",8,eActionType.ZEN_RAKE);
    public static ActionBonusType CHILD_MARRIAGE = new ActionBonusType("childGetsMarried",9);
    public static ActionBonusType TALK_TO_FAMILY = new ActionBonusType("talkToFamily",10,eActionType.TALK);
    public static ActionBonusType SPOUSE_PROMOTION = new ActionBonusType("spousePromotion",11);
    public static ActionBonusType REPAIR_DISASTER = new ActionBonusType("repair",12,eActionType.REPAIR);
    public static ActionBonusType MAJOR_DISASTER = new ActionBonusType("majorDisaster",13);
    public static ActionBonusType DIRT_PILE = new ActionBonusType("dirtPile",14);
    public static ActionBonusType LEAF_PILE = new ActionBonusType("leafPile",15);
    public static ActionBonusType SLEEP = new ActionBonusType("sleep",16,eActionType.SLEEP);
    public static ActionBonusType EAT = new ActionBonusType("eat",17,eActionType.EAT);
    public static ActionBonusType TAKE_VITAMIN = new ActionBonusType("takeVitamin",18);
    public static ActionBonusType EXERCISE = new ActionBonusType("exercise",19,eActionType.EXERCISE);
    public static ActionBonusType WATCH_TV = new ActionBonusType("watch_tv",20,eActionType.WATCH_TV);
    public static ActionBonusType COIN = new ActionBonusType("coin",21,eActionType.PICKUP_COIN);
    public static ActionBonusType LEMON = new ActionBonusType("lemon",22,eActionType.PICKUP_LEMON);
    public static ActionBonusType ICE_CREAM = new ActionBonusType("iceCream",23,eActionType.ICE_CREAM);
    public static ActionBonusType PICK_FLOWER = new ActionBonusType("pickFlower",24,eActionType.PICK_FLOWER);
    public static ActionBonusType FILL_VASE = new ActionBonusType("fillVase",25,eActionType.FILL_VASE);
    public static ActionBonusType PLAY_IN_SAND = new ActionBonusType("playSand",26,eActionType.PLAY_IN_SAND);
    public static ActionBonusType PLAY_TRAMPOLINE = new ActionBonusType("playTrampoline",27,eActionType.PLAY_TRAMPOLINE);
    public static ActionBonusType SELL_LEMONADE = new ActionBonusType("sellLemonade",28,eActionType.SELL_LEMONADE);
    public static ActionBonusType WASH_DISHES = new ActionBonusType("washDishes",29,eActionType.WASH_DISHES);
    public static ActionBonusType SWIM = new ActionBonusType("swim",30,eActionType.SWIM);
    public static ActionBonusType HAPPY_ICON = new ActionBonusType("happyIcon",31,eActionType.HAPPY_ICON);
    
    /// <summary>
    /// Shared lookup table filled by initFromXML, where slot i holds the instance whose index is i.
    /// It stays null until initFromXML runs, so every lookup below needs that call first.
    /// </summary>
    private static ActionBonusType[] _allTypes;


    public string name;
    /// <summary>
    /// Set only from the XML "statistic" attribute, and stays null for a bonus whose node omits it.
    /// </summary>
    public string statistic;
    /// <summary>
    /// Amount taken from the XML "value" attribute; it is 0 when the attribute is absent on the
    /// first load.
    /// </summary>
    public int value;
    /// <summary>
    /// Action type string used by getBonusByType. It is null for bonuses built with the
    /// two-argument constructor, such as BUY_PET or GET_MARRIED.
    /// </summary>
    public string eAction;
    /// <summary>
    /// Slot this instance occupies in _allTypes. The 32 statics use 0 to 31 with no gaps or
    /// repeats, which is what lets the fixed-size array hold them all.
    /// </summary>
    public int index;

    public ActionBonusType(string name, int index)
    {
        this.name = name;
        this.index = index;
        this.eAction = null;
    }

    public ActionBonusType(string name, int index, string eAction)
    {
        this.name = name;
        this.index = index;
        this.eAction = eAction;
    }

    /// <summary>
    /// Instance property over the shared static array, so every ActionBonusType instance returns
    /// the same table.
    /// </summary>
    public ActionBonusType[] allTypes
    {
        get
        {
            return _allTypes;
        }
    }

	

    public static void initFromXML(XMLNodeList bonuses)
    {
        // Size 32 is the highest index, 31, plus one. A new static needs a larger array and its
        // own registration line here.
        _allTypes = new ActionBonusType[32]; //Warning: You cannot use "statics" in the XML format
        _allTypes[BUY_PET.index] = BUY_PET;
        _allTypes[INTERACT_WITH_PET.index] = INTERACT_WITH_PET;
        _allTypes[GET_MARRIED.index] = GET_MARRIED;
        _allTypes[BUY_HOME_UPGRADE.index] = BUY_HOME_UPGRADE;
        _allTypes[HAVE_CHILD.index] = HAVE_CHILD;
        _allTypes[GARDEN.index] = GARDEN;
        _allTypes[RAKE.index] = RAKE;
        _allTypes[ZEN_RAKE.index] = ZEN_RAKE;
        _allTypes[SWEEP.index] = SWEEP;
        _allTypes[CHILD_MARRIAGE.index] = CHILD_MARRIAGE;
        _allTypes[TALK_TO_FAMILY.index] = TALK_TO_FAMILY;
        _allTypes[SPOUSE_PROMOTION.index] = SPOUSE_PROMOTION;
        _allTypes[REPAIR_DISASTER.index] = REPAIR_DISASTER;
        _allTypes[MAJOR_DISASTER.index] = MAJOR_DISASTER;
        _allTypes[DIRT_PILE.index] = DIRT_PILE;
        _allTypes[LEAF_PILE.index] = LEAF_PILE;
        _allTypes[SLEEP.index] = SLEEP;
        _allTypes[EAT.index] = EAT;
        _allTypes[TAKE_VITAMIN.index] = TAKE_VITAMIN;
        _allTypes[EXERCISE.index] = EXERCISE;
        _allTypes[WATCH_TV.index] = WATCH_TV;
        _allTypes[COIN.index] = COIN;
        _allTypes[LEMON.index] = LEMON;
        _allTypes[ICE_CREAM.index] = ICE_CREAM;
        _allTypes[PICK_FLOWER.index] = PICK_FLOWER;
        _allTypes[FILL_VASE.index] = FILL_VASE;
        _allTypes[PLAY_IN_SAND.index] = PLAY_IN_SAND;
        _allTypes[PLAY_TRAMPOLINE.index] = PLAY_TRAMPOLINE;
        _allTypes[SELL_LEMONADE.index] = SELL_LEMONADE;
        _allTypes[WASH_DISHES.index] = WASH_DISHES;
        _allTypes[SWIM.index] = SWIM;
        _allTypes[HAPPY_ICON.index] = HAPPY_ICON;

        // The XML only adds data to existing statics, so a node's name must match a registered
        // bonus. On a repeated load, earlier statistic and value stay wherever a later node omits
        // them.
        foreach (XMLNode node in bonuses)
        {
            ActionBonusType type = getBonusByName(node.attributes["name"]);
            if (type != null)
            {
                if (node.attributes.ContainsKey("statistic"))
                {
                    type.statistic = node.attributes["statistic"];
                }
                if (node.attributes.ContainsKey("value"))
                {
                    // Convert.ToInt32 throws FormatException on a non-numeric value, which ends
                    // the loop for all remaining nodes.
                    type.value = System.Convert.ToInt32(node.attributes["value"]);
                }
            }
            else
            {
                UnityEngine.Debug.Log("ERROR parsing Action bonuses.  Could not find bonus named: " + node.attributes["name"]);
            }
        }
    }
	
    /// <summary>
    /// Linear scan that returns the first exact, case-sensitive name match, or null when nothing
    /// matches.
    /// </summary>
    public static ActionBonusType getBonusByName(string bonusName)
    {
        // Alias so that "gardening" resolves to the GARDEN bonus, whose name is "garden".
        if (bonusName == "gardening")
        {
            bonusName = "garden";
        }
		
        ActionBonusType returnValue = null;
        foreach (ActionBonusType type in _allTypes)
        {
            if (type.name == bonusName)
            {
                returnValue = type;
                break;
            }
        }
        return returnValue;
    }
	
    /// <summary>
    /// Matches on eAction with string equality. Several statics have a null eAction, so passing
    /// null returns BUY_PET, the first of them, at index 0.
    /// </summary>
    public static ActionBonusType getBonusByType(string type)
    {
        ActionBonusType returnValue = null;
        foreach (ActionBonusType ab in _allTypes)
        {
            if (ab.eAction == type)
            {
                returnValue = ab;
                break;
            }
        }
        return returnValue;
    }
}
