/*
 * Describes one placed item: a record ID, an item ID, a position, an orientation and a 64-bit
 * StatusFlags value.
 */
using BrinoVia.WebServices.Enums;

namespace BrinoVia.WebServices.ReturnObjects.Structs
{
    public class PlacedItemData
    {
		/// <summary>
		/// IDs, position and orientation start at -1 and StatusFlags starts at 0; the six-value
		/// constructor sets all six directly without these defaults.
		/// </summary>
		public PlacedItemData()
		{
            DataID = -1L;
            ItemId = -1L;
            PosX = -1;
            PosY = -1;
            Orientation = -1;
            StatusFlags = 0L;
		}

        public PlacedItemData(long dataID, long itemID, int posX, int posY, int orientation, long statusFlags)
        {
            DataID = dataID;
            ItemId = itemID;
            PosX = posX;
            PosY = posY;
            Orientation = orientation;
            StatusFlags = statusFlags;
        }

        public long DataID { get; set; }

        public long ItemId { get; set; }

        public int PosX { get; set; }

        public int PosY { get; set; }

        public int Orientation { get; set; }

        public long StatusFlags { get; set; }
    }
}
