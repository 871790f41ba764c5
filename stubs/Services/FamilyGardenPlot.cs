// Stands in for the family game service's garden plot row (GardenPlotData).
using System;

class FamilyGardenPlot
{
    public long PlotID { get; set; }
    public long PlacedItemID { get; set; }
    public int Position { get; set; }
    public int PlotType { get; set; }
    public DateTime Planted { get; set; }
    public int Price { get; set; }
}
