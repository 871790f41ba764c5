// Stands in for the family game service's placed item row (PlacedItemData).
class FamilyPlacedItem
{
    public long DataID { get; set; }
    public long ItemId { get; set; }
    public int PosX { get; set; }
    public int PosY { get; set; }
    public int Orientation { get; set; }
    public long StatusFlags { get; set; }
}
