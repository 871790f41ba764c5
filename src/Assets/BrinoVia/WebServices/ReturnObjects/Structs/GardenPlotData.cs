/*
 * Plain data record for a garden plot: its ID, the placed item, its position, its plot type, its
 * planting time and its price, with no behaviour of its own.
 */
using System;
using BrinoVia.WebServices.Enums;

namespace BrinoVia.WebServices.ReturnObjects.Structs
{
    public class GardenPlotData
    {
        public GardenPlotData()
        {
        }

        // <= 0 until the server has stored the plot
        public long PlotID { get; set; }

        public long PlacedItemID { get; set; }

        public int Position { get; set; }

        public int PlotType { get; set; }

        // UTC
        public DateTime Planted { get; set; }

        public int Price { get; set; }
    }
}
