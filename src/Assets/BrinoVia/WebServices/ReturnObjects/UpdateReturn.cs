/*
 * Service result that adds an integer DataChangeType to the error and ID held by IdReturn.
 */
using BrinoVia.WebServices.Enums;

namespace BrinoVia.WebServices.ReturnObjects
{
	public class UpdateReturn : IdReturn
	{
		public UpdateReturn() : base()
		{
			DataChangeType = 0;
		}

        public UpdateReturn(eBraveBexError error) 
			: base(error)
		{
			DataChangeType = 0;
		}

		public UpdateReturn(eBraveBexError error, long id) 
			: base(error, id)
		{
			DataChangeType = 0;
        }

		/// <summary>
		/// This is the only constructor that sets DataChangeType to something other than 0; every
		/// other constructor sets it to 0.
		/// </summary>
		public UpdateReturn(eBraveBexError error, long id, int dataChangeType)
			: base(error, id)
		{
			DataChangeType = dataChangeType;
		}

		public int DataChangeType
        {
			get;
			set;
		}
	}
}
