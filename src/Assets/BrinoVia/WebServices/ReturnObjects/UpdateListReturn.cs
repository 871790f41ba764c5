/*
 * Service result that adds an array of long IDs and an array of integer change types to the base
 * result; both arrays start null.
 */
using BrinoVia.WebServices.Enums;

namespace BrinoVia.WebServices.ReturnObjects
{
	public class UpdateListReturn : ReturnObject
	{
		public UpdateListReturn() : base()
		{
		}

        public UpdateListReturn(eBraveBexError error) 
			: base(error)
		{
		}

		public long[] IdList
		{
			get;
			set;
		}

		public int[] ChangeTypeList
        {
			get;
			set;
		}
	}
}
