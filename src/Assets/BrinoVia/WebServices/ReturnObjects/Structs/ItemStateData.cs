/*
 * Pairs an item ID with an integer state value.
 */
using BrinoVia.WebServices.Enums;

namespace BrinoVia.WebServices.ReturnObjects.Structs
{
    public class ItemStateData
    {
		/// <summary>
		/// Both fields start at -1 here, not at the zero defaults a bare object would have.
		/// </summary>
		public ItemStateData()
		{
            ItemId = -1;
            ItemState = -1;
		}

        public ItemStateData(long itemID, int itemState)
        {
            ItemId = itemID;
            ItemState = itemState;
        }

        public long ItemId { get; set; }

        public int ItemState { get; set; }
    }
}
