// Stands in for the family game service's household row (HouseholdData without the computed fields).
using System.Collections.Generic;

class FamilyHousehold
{
    public int HomeType { get; set; }
    public int Money { get; set; }
    public int Food { get; set; }
    public int Vitamins { get; set; }
    public int PetFood { get; set; }
    public int Cleanliness { get; set; }
    public int AgentID { get; set; }
    public int Lemons { get; set; }
    public List<FamilyCharacter> Characters { get; set; } = new List<FamilyCharacter>();
}
