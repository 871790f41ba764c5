/*
 * Builds a gift request. The message routing, text and item go in Gift, and the price is kept
 * apart from it.
 */
using BrinoVia.WebServices.ReturnObjects.Structs;

namespace BrinoVia.WebServices.InputObjects
{
    public class SendGiftInput
    {
        public SendGiftInput()
        {
        }

        // messageId is not sent: the service assigns message ids (callers pass -1)
        public SendGiftInput(long fbUserIdSender, long fbUserIdRecipient, long messageId, long itemId, string body, int price)
        {
            // Sender and recipient go into the routing; messageId is not used here.
            Gift = new GiftData(new MessageRouting(fbUserIdSender, fbUserIdRecipient, 1), body, itemId);
            Price = price;
        }

        public GiftData Gift { get; set; }

        public int Price { get; set; }
    }
}
