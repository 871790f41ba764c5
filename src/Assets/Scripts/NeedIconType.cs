/// <summary>
/// Defines twelve need icons as static name and priority pairs, and turns a need into a short
/// phrase for player-facing text.
/// </summary>
public class NeedIconType 
{
    // ------------------------ STATIC TYPE VALUES ---------------------- //
    public static NeedIconType CLEAN = new NeedIconType("clean",3);
    public static NeedIconType EAT = new NeedIconType("eat",4);
    public static NeedIconType FITNESS = new NeedIconType("fitness",4);
    /// <summary>
    /// Priorities in use: 1 for both repair needs, 2 for work, 3 for clean and pet food, and 4 for
    /// the rest.
    /// </summary>
    public static NeedIconType REPAIR = new NeedIconType("repair",1);
    public static NeedIconType INTERACTION = new NeedIconType("interaction",4);
    public static NeedIconType RECREATION = new NeedIconType("recreation",4);
    public static NeedIconType SHOWER = new NeedIconType("shower",4);
    public static NeedIconType SLEEP = new NeedIconType("sleep",4);
    public static NeedIconType SPEND_MONEY = new NeedIconType("spendMoney",4);
    public static NeedIconType WORK = new NeedIconType("work",2);
    public static NeedIconType REPAIR_AUTO = new NeedIconType("repairAuto",1);
    public static NeedIconType PET_FOOD = new NeedIconType("petFood",3);

    // must match a string in assets/sceneData/xml/atom_scenario_types.xml
    public string name;   
	
	// the priority of the need. this determines which needs are shown to the player. update this list with new need icons as they are added.
	public int	priority;
	
	public NeedIconType(string name, int priority)
	{
        this.name = name;
        this.priority = priority;
	}	
	
    /// <summary>
    /// The name is lower-case, so this is not an override of Object.ToString.
    /// </summary>
    public string toString()
    {
        return "NeedIcon: " + name + " priority:" + priority;
    }

    /// <summary>
    /// Matches on name rather than on the instance, so any NeedIconType with a listed name gets the
    /// phrase. An unlisted name gives "something", and a null need throws NullReferenceException.
    /// </summary>
    public static string GetDescriptionOfNeed( NeedIconType need )
    {
        string needMessage;
        switch( need.name )
        {
            case "clean": needMessage = "clean up"; break;
            case "eat": needMessage = "eat"; break;
            case "fitness": needMessage = "exercise"; break;
            case "repair": needMessage = "fix the house"; break;
            case "repairAuto": needMessage = "fix a vehicle"; break;
            case "interaction": needMessage = "talk to family"; break;
            case "recreation": needMessage = "relax"; break;
            case "shower": needMessage = "shower"; break;
            case "sleep": needMessage = "sleep"; break;
            case "spendMoney": needMessage = "buy new things"; break;
            case "work": needMessage = "work"; break;
            case "petFood": needMessage = "feed the pets"; break;
            default: needMessage = "something"; break;
        }

        return needMessage;
    }

}
