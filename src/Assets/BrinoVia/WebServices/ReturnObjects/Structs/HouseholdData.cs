/*
 * Plain data holder for one user's household as returned by the web service: resource counts, home
 * and cleanliness values, net worth, a happiness score and the household's characters. It is
 * either built empty and filled through the setters, or built in one call through the eleven-value
 * constructor.
 */
using BrinoVia.WebServices.Enums;

namespace BrinoVia.WebServices.ReturnObjects.Structs
{
    public class HouseholdData
    {
		public HouseholdData()
		{
		}

        /// <summary>
        /// Assigns every property except Characters, which stays null until it is set separately.
        /// </summary>
        public HouseholdData(string userName, int home, int money, int food, int vit, int petFood, int clean, int agent, int lemons, int netWorth, double neighborhoodHappiness)
        {
            UserName = userName;
            HomeType = home;
            Money = money;
            Food = food;
            Vitamins = vit;
            PetFood = petFood;
            Cleanliness = clean;
            AgentID = agent;
            Lemons = lemons;
            NetWorth = netWorth;
            NeighborhoodHappiness = neighborhoodHappiness;
        }

        public string UserName { get; set; }
        
        public int HomeType { get; set; }

        public int Money { get; set; }

        public int Food { get; set; }

        public int Vitamins { get; set; }
        
        public int PetFood { get; set; }

        public int Cleanliness { get; set; }

        public int AgentID { get; set; }

        public int Lemons { get; set; }

        public int NetWorth { get; set; }

        public double NeighborhoodHappiness { get; set; }

        public CharacterData[] Characters
        {
            get;
            set;
        }
    }
}
