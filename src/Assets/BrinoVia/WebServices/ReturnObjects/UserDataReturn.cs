/*
 * Full result of a user-data request: the user, the household, owned, active and placed item
 * lists, item states, family tree partners, timed actions and garden plots. Collections come both
 * as List and as arrays, so callers read Count or Length accordingly.
 */
using BrinoVia.WebServices.Enums;
using BrinoVia.WebServices.ReturnObjects.Structs;
using System.Collections.Generic;

namespace BrinoVia.WebServices.ReturnObjects
{
    public class UserDataReturn : ReturnObject
    {
        public UserDataReturn()
            : base()
        {
        }

        /// <summary>
        /// Sets only the user and the household; every collection property stays null until its
        /// setter fills it, so readers must check for null.
        /// </summary>
        public UserDataReturn(eBraveBexError error, BraveBexUser bravebexUser, HouseholdData hhd)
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

        public HouseholdData HouseholdData
        {
            get;
            set;
        }

        public List<long> OwnedItems
        {
            get;
            set;
        }

        public List<long> ActiveItems
        {
            get;
            set;
        }

        public List<PlacedItemData> PlacedItems
        {
            get;
            set;
        }

        public ItemStateData[] ItemStates
        {
            get;
            set;
        }

        public PartnerData[] FamilyTree
        {
            get;
            set;
        }

        public TimedActionData[] TimedActions
        {
            get;
            set;
        }

        public List<GardenPlotData> GardenPlots
        {
            get;
            set;
        }
    }
}
