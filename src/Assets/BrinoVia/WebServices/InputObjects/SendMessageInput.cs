/*
 * Wraps one message as the only field of a send request.
 */
using BrinoVia.WebServices.ReturnObjects.Structs;

namespace BrinoVia.WebServices.InputObjects
{
    public class SendMessageInput
    {
        public SendMessageInput()
        {
        }

        public MessageData Message { get; set; }
    }
}
