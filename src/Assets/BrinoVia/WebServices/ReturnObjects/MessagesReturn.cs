/*
 * A reply that lists gift messages, with their ids kept in a separate array.
 */
using BrinoVia.WebServices.Enums;
using BrinoVia.WebServices.ReturnObjects.Structs;

namespace BrinoVia.WebServices.ReturnObjects
{
    public class MessagesReturn : ReturnObject
    {
        public MessagesReturn()
            : base()
        {
        }

        // MessageIDs[i] is the id of Messages[i]
        public long[] MessageIDs
        {
            get;
            set;
        }

        /// <summary>
        /// Its order matches MessageIDs, so the two arrays must stay the same length.
        /// </summary>
        public GiftData[] Messages
        {
            get;
            set;
        }
    }
}
