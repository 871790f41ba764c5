/*
 * Pairs a message text with its MessageRouting; the parameterless constructor leaves both null
 * until the setters fill them.
 */
using BrinoVia.WebServices.Enums;

namespace BrinoVia.WebServices.ReturnObjects.Structs
{
    public class MessageData
    {
		public MessageData()
		{
		}

        public MessageData(MessageRouting routing, string message)
        {
            Routing = routing;
            Message = message;
        }

        public MessageRouting Routing { get; set; }

        public string Message { get; set; }
    }
}
