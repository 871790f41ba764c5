using BrinoVia.WebServices.ReturnObjects.Structs;

namespace BrinoVia.WebServices.InputObjects
{
    public class MessageUpdateInput
    {
        public MessageUpdateInput()
        {
        }

        public long MessageID { get; set; }

        // -1 in a field means "don't change it"
        public MessageRouting Routing { get; set; }
    }
}
