/*
 * Plain data record of one career: its type number and times worked.
 */
using BrinoVia.WebServices.Enums;

namespace BrinoVia.WebServices.ReturnObjects.Structs
{
    public class CareerData
    {
        public CareerData()
        {
        }

        public int CareerType { get; set; }

        public int NumWorked { get; set; }
    }
}
