/*
 * A message that also carries an item: routing and text are passed to MessageData, and ItemId is
 * added.
 */
using BrinoVia.WebServices.Enums;

namespace BrinoVia.WebServices.ReturnObjects.Structs
{
    public class GiftData : MessageData
    {
        public GiftData()
        {
        }

        /// <summary>
        /// Builds a gift from its routing, its message text and the item's ID.
        /// </summary>
        public GiftData(MessageRouting routing, string message, long itemId)
            : base(routing, message)
        {
            ItemId = itemId;
        }

        public long ItemId { get; set; }
    }
}
