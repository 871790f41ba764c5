/*
 * Holds the sender and recipient IDs for a message plus an integer Status.
 */
using BrinoVia.WebServices.Enums;

namespace BrinoVia.WebServices.ReturnObjects.Structs
{
    public class MessageRouting
    {
		public MessageRouting()
		{
            Status = -1;
		}

        /// <summary>
        /// Chains through the three-value constructor with Status -1, so Status is -1 whenever no
        /// status is passed.
        /// </summary>
        public MessageRouting(long fbUserIdSender, long fbUserIdRecipient) 
            : this(fbUserIdSender, fbUserIdRecipient, -1)
        {
        }

        /// <summary>
        /// Calls the parameterless constructor first, then overwrites its -1 Status with the given
        /// value.
        /// </summary>
        public MessageRouting(long fbUserIdSender, long fbUserIdRecipient, int status) 
            : this()
        {
            FBUserIdSender = fbUserIdSender;
            FBUserIdRecipient = fbUserIdRecipient;
            Status = status;
        }

        public long FBUserIdSender { get; set; }

        public long FBUserIdRecipient { get; set; }

        public int Status { get; set; }
    }
}
