/*
 * Plain data record for one Facebook friend: happiness, net worth, neighbourhood happiness, and
 * whether children are available for marriage.
 */
using BrinoVia.WebServices.Enums;

namespace BrinoVia.WebServices.ReturnObjects.Structs
{
    public class BraveBexFacebookFriendData
    {
        public BraveBexFacebookFriendData()
        {
        }

        // 0..1
        public double Happiness { get; set; }

        public bool HasAvailableChildrenForMarriage { get; set; }

        public int NetWorth { get; set; }

        public double NeighborhoodHappiness { get; set; }
    }
}
