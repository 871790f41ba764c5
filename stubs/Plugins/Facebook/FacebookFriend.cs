// Stands in for the Facebook SDK's Graph API friend: a plain sign-in stand-in, only what the game needs.
namespace IFacebook.GraphApi
{
    /// <summary>
    /// One friend of the signed-in user.
    /// </summary>
    public class FacebookFriend
    {
        public string id;
        public string name;
    }
}
