/*
 * A service reply that carries one id beside its error code.
 */
using BrinoVia.WebServices.Enums;

namespace BrinoVia.WebServices.ReturnObjects
{
    public class IdReturn : ReturnObject
    {
        public IdReturn()
            : base()
        {
            // -1 means no id was given; only the two-argument constructor sets a real one.
            Id = -1L;
        }

        public IdReturn(eBraveBexError error)
            : base(error)
        {
            Id = -1L;
        }

        public IdReturn(eBraveBexError error, long id)
            : base(error)
        {
            Id = id;
        }

        public long Id
        {
            get;
            set;
        }
    }
}
