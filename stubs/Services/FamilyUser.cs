// Stands in for one account row of the family game service, with the data that hangs off it.
using System;
using System.Collections.Generic;

class FamilyUser
{
    public string UserName { get; set; }
    public string Password { get; set; }
    public string Email { get; set; }
    public long FacebookID { get; set; } = -1;
    public long StatusFlags { get; set; }
    public DateTime LastAccess { get; set; }

    public string Session { get; set; }
    public DateTime SessionUsed { get; set; }

    public FamilyHousehold Household { get; set; }
    public List<long> OwnedItems { get; set; } = new List<long>();
    public List<long> ActiveItems { get; set; } = new List<long>();
    public List<FamilyPlacedItem> PlacedItems { get; set; } = new List<FamilyPlacedItem>();
    public Dictionary<long, int> ItemStates { get; set; } = new Dictionary<long, int>();
    public List<FamilyPartner> FamilyTree { get; set; } = new List<FamilyPartner>();
    public List<FamilyTimedAction> TimedActions { get; set; } = new List<FamilyTimedAction>();
    public List<FamilyGardenPlot> GardenPlots { get; set; } = new List<FamilyGardenPlot>();
    public List<string> RedeemedCodes { get; set; } = new List<string>();

    // What the items bought and placed cost, less what was sold or taken back: net worth = money + this.
    public int ItemsValue { get; set; }
}
