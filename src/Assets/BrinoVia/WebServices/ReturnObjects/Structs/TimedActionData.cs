/*
 * Records an action type, the time it was last used and the ID of the object it applies to.
 */
using System;
using BrinoVia.WebServices.Enums;

namespace BrinoVia.WebServices.ReturnObjects.Structs
{
    public class TimedActionData
    {
        /// <summary>
        /// Leaves ActionType at 0, LastUsed at the default DateTime and ObjectID null until they
        /// are set.
        /// </summary>
        public TimedActionData()
        {
        }

        public TimedActionData(int actionType, DateTime lastUsed, string objectID)
        {
            ActionType = actionType;
            LastUsed = lastUsed;
            ObjectID = objectID;
        }

        public int ActionType
        {
            get;
            set;
        }

        public DateTime LastUsed
        {
            get;
            set;
        }

        public string ObjectID
        {
            get;
            set;
        }
    }
}
