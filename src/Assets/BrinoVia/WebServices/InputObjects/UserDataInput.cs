/*
 * Pairs a user's record with its household data in one request to the service.
 */
using BrinoVia.WebServices.ReturnObjects.Structs;

namespace BrinoVia.WebServices.InputObjects
{
    public class UserDataInput
    {
        public UserDataInput()
        {
        }

        public BraveBexUser BraveBexUser { get; set; }

        public HouseholdData HouseholdData { get; set; }
    }
}
