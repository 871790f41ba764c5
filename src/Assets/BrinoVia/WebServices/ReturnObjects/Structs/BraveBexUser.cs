/*
 * Plain data record of a user: user name, Facebook ID and status flags.
 */
using BrinoVia.WebServices.Enums;

namespace BrinoVia.WebServices.ReturnObjects.Structs
{
    public class BraveBexUser
    {
        public BraveBexUser()
        {
        }

        public string UserName { get; set; }

        public long FacebookID { get; set; }

        public long StatusFlags { get; set; }
    }
}
