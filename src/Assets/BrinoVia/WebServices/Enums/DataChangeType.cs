namespace BrinoVia.WebServices.Enums
{
    // UpdateReturn.DataChangeType / UpdateListReturn.ChangeTypeList values (0 = no change)
    public static class DataChangeType
    {
        public const int dsDataNew = 1;
    }
}
