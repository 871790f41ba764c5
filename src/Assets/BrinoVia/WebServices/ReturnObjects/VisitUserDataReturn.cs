/*
 * Smaller result for viewing another user's home: the user, a VisitHouseholdData in place of
 * HouseholdData, and the timed actions.
 */
using BrinoVia.WebServices.Enums;
using BrinoVia.WebServices.ReturnObjects.Structs;

namespace BrinoVia.WebServices.ReturnObjects
{
    public class VisitUserDataReturn : ReturnObject
    {
        public VisitUserDataReturn()
            : base()
        {
        }

        /// <summary>
        /// Sets only the user and the household; TimedActions stays null until it is assigned
        /// through its setter.
        /// </summary>
        public VisitUserDataReturn(eBraveBexError error, BraveBexUser bravebexUser, VisitHouseholdData hhd)
            : base(error)
        {
            BraveBexUser = bravebexUser;
            HouseholdData = hhd;
        }

        public BraveBexUser BraveBexUser
        {
            get;
            set;
        }

        public VisitHouseholdData HouseholdData
        {
            get;
            set;
        }

        public TimedActionData[] TimedActions
        {
            get;
            set;
        }
    }
}
