/*
 * Links one of your characters to a character of another user, who is identified by that user's
 * Facebook ID.
 */
using BrinoVia.WebServices.Enums;

namespace BrinoVia.WebServices.ReturnObjects.Structs
{
    public class PartnerData
    {
		/// <summary>
		/// Defaults to empty names and ID -1; the three-value constructor skips these defaults, so
		/// null names passed to it stay null.
		/// </summary>
		public PartnerData()
		{
            TheirUserFacebookID = -1;
            YourCharactersName = TheirCharactersName = string.Empty;
		}

        public PartnerData(string yourCharactersName, string theirCharactersName, long theirUserFacebookID)
        {
            YourCharactersName = yourCharactersName;
            TheirCharactersName = theirCharactersName;
            TheirUserFacebookID = theirUserFacebookID;
        }

        public string YourCharactersName { get; set; }

        public string TheirCharactersName { get; set; }

        public long TheirUserFacebookID { get; set; }
    }
}
