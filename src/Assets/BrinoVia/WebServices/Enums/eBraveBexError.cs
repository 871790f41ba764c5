/*
 * Error codes of the family game service. ReturnObject keeps them as an int in ErrorVal, and
 * eBraveBexErrorLookup turns each into message text. The numbers are fixed and have gaps, so a
 * value must not be renumbered or reused.
 */
namespace BrinoVia.WebServices.Enums
{
    // Error codes returned by the family game service in ErrorVal (0 = success)
    public enum eBraveBexError
    {
        eBraveBexErrorSuccess = 0,
        eBraveBexErrorUnknownUser = 1,
        eBraveBexErrorWrongPassword = 2,
        eBraveBexErrorUserNameTaken = 3,
        eBraveBexErrorNoResult = 4,
        eBraveBexErrorFacebookAccountMismatch = 5,
        eBraveBexErrorFacebookUserNotFound = 7,
        eBraveBexErrorItemNotFound = 8,
        eBraveBexErrorCharacterNotFound = 9,
        eBraveBexErrorCharacterNameTaken = 10,
        eBraveBexErrorSessionExpired = 15,
        eBraveBexErrorSessionInvalid = 16,
        eBraveBexErrorFacebookIDInUse = 17,
        eBraveBexErrorCodeAlreadyUsed = 19,
        eBraveBexErrorUserNotFoundError = 22,
        eBraveBexErrorInvalidCode = 34
    }
}
