/*
 * The base of every service reply. It holds only the error code, stored as an int.
 */
using BrinoVia.WebServices.Enums;

namespace BrinoVia.WebServices.ReturnObjects
{
    public class ReturnObject
    {
        public ReturnObject()
        {
            // When no error is given, a reply starts as success (0).
            ErrorVal = (int)eBraveBexError.eBraveBexErrorSuccess;
        }

        public ReturnObject(eBraveBexError error)
        {
            ErrorVal = (int)error;
        }

        public int ErrorVal
        {
            get;
            set;
        }
    }
}
