/*
 * The two users' ids and character names sent to the service when marrying two characters.
 */
namespace BrinoVia.WebServices.InputObjects
{
    public class MarriageInput
    {
        public long FacebookUserIDA { get; set; }

        public long FacebookUserIDB { get; set; }

        public string CharacterNameA { get; set; }

        public string CharacterNameB { get; set; }
    }
}
