// Stands in for the family game service's database: everything it keeps, saved as one JSON file.
using System.Collections.Generic;

class FamilyData
{
    public long NextId { get; set; } = 1;
    public List<FamilyUser> Users { get; set; } = new List<FamilyUser>();
    public List<FamilyMessage> Messages { get; set; } = new List<FamilyMessage>();

    // Item codes players can redeem (RedeemItemCode): code -> item id. Entered in the data file by whoever runs the service.
    public Dictionary<string, long> ItemCodes { get; set; } = new Dictionary<string, long>();
}
