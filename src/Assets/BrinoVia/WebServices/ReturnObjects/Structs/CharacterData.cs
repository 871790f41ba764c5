using System;
using System.Collections.Generic;
using BrinoVia.WebServices.Enums;
using BrinoVia.WebServices.InputObjects;

namespace BrinoVia.WebServices.ReturnObjects.Structs
{
    // the server record of a character: what is posted with CharacterInput plus birthday and career history
    public class CharacterData : CharacterInput
    {
        public CharacterData()
        {
        }

        public DateTime Birthday { get; set; }

        /// <summary>
        /// The constructor does not create this list, so it stays null until assigned.
        /// </summary>
        public List<CareerData> Careers { get; set; }
    }
}
