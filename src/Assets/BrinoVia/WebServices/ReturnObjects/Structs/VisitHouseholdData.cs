/*
 * Reduced household view for a visit: only user name, home type, cleanliness and
 * VisitCharacterData entries, without any of the resource or money values that HouseholdData
 * carries.
 */
using BrinoVia.WebServices.Enums;

namespace BrinoVia.WebServices.ReturnObjects.Structs
{
    public class VisitHouseholdData
    {
        public VisitHouseholdData()
        {
        }

        /// <summary>
        /// Characters is not set here and stays null until it is assigned.
        /// </summary>
        public VisitHouseholdData(string userName, int home, int clean)
        {
            UserName = userName;
            HomeType = home;
            Cleanliness = clean;
        }

        public string UserName
        {
            get;
            set;
        }

        public int HomeType
        {
            get;
            set;
        }

        public int Cleanliness
        {
            get;
            set;
        }

        public VisitCharacterData[] Characters
        {
            get;
            set;
        }
    }
}
