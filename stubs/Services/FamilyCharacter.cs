// Stands in for the family game service's character row (CharacterData). CharacterType: 0 player, 1 spouse,
// 2 kid at home, 3 at college, 4 at work, 5 married.
using System;
using System.Collections.Generic;

class FamilyCharacter
{
    public int CharacterType { get; set; }
    public string Name { get; set; }
    public int Gender { get; set; }
    public int BodyType { get; set; }
    public int HairStyle { get; set; }
    public int Outfit { get; set; }
    public int Accessory { get; set; }
    public int Energy { get; set; }
    public int Positives { get; set; }
    public FamilyCareer CurrentCareer { get; set; } = new FamilyCareer { CareerType = -1 };
    public DateTime Birthday { get; set; }
    public List<FamilyCareer> Careers { get; set; } = new List<FamilyCareer>();
}
