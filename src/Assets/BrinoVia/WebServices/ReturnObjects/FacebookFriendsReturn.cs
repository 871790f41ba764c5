/*
 * A service reply that lists a user's Facebook friends. ErrorVal, inherited from ReturnObject,
 * tells whether FriendsData holds a result.
 */
using BrinoVia.WebServices.Enums;
using BrinoVia.WebServices.ReturnObjects.Structs;

namespace BrinoVia.WebServices.ReturnObjects
{
    public class FacebookFriendsReturn : ReturnObject
    {
        public FacebookFriendsReturn()
            : base()
        {
        }

        public BraveBexFacebookFriendData[] FriendsData
        {
            get;
            set;
        }
    }
}
