/*
 * Character data as seen when visiting another user: owner name, character type and name,
 * appearance values (gender, body type, hair style, outfit, accessory) and the Energy and
 * Positives counts, all plain integers except the two strings.
 */
using BrinoVia.WebServices.Enums;

namespace BrinoVia.WebServices.ReturnObjects.Structs
{
    public class VisitCharacterData
    {
        public VisitCharacterData()
        {
        }

        /// <summary>
        /// Maps its ten arguments in order onto the ten properties; the parameterless constructor
        /// instead leaves both strings null and every integer at 0.
        /// </summary>
        public VisitCharacterData(string userName, int charType, string charName, int gender, int body, int hair, int outfit, int acc, int energy, int postv)
        {
            UserName = userName;
            CharacterType = charType;
            Name = charName;
            Gender = gender;
            BodyType = body;
            HairStyle = hair;
            Outfit = outfit;
            Accessory = acc;
            Energy = energy;
            Positives = postv;
        }

        public string UserName
        {
            get;
            set;
        }

        public int CharacterType
        {
            get;
            set;
        }

        public string Name
        {
            get;
            set;
        }

        public int Gender
        {
            get;
            set;
        }

        public int BodyType
        {
            get;
            set;
        }

        public int HairStyle
        {
            get;
            set;
        }

        public int Outfit
        {
            get;
            set;
        }

        public int Accessory
        {
            get;
            set;
        }

        public int Energy
        {
            get;
            set;
        }

        public int Positives
        {
            get;
            set;
        }
    }
}
