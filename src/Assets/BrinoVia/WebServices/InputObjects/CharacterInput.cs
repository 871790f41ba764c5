/*
 * Character data sent to the family game service: the owner's user name, the character's name and
 * kind, its looks, its energy and positives, and its current career. Every field is a settable
 * property with no checks.
 */
using BrinoVia.WebServices.ReturnObjects.Structs;

namespace BrinoVia.WebServices.InputObjects
{
    public class CharacterInput
    {
        public CharacterInput()
        {
        }

        public string UserName { get; set; }

        public string Name { get; set; }

        // 0 player, 1 spouse, 2 kid, 3 college, 4 job, 5 married
        public int CharacterType { get; set; }

        public int Gender { get; set; }

        public int BodyType { get; set; }

        public int HairStyle { get; set; }

        public int Outfit { get; set; }

        public int Accessory { get; set; }

        public int Energy { get; set; }

        public int Positives { get; set; }

        public CareerData CurrentCareer { get; set; }
    }
}
