/*
 * Turns a service error code into the closing words of a failure message. Each named code of
 * eBraveBexError has its own phrase. Any other number, such as one in a gap of the enum's values,
 * falls to a generic phrase that carries the number.
 */
namespace BrinoVia.WebServices.Enums
{
    public static class eBraveBexErrorLookup
    {
        // text completes messages like "...failed because your ___."
        public static string eBraveBexErrorToString(eBraveBexError error)
        {
            // The switch matches on the enum value, so an int that no case names can still be cast
            // in and will reach the default.
            switch (error)
            {
                // Success also gets a phrase, so no input returns null.
                case eBraveBexError.eBraveBexErrorSuccess:
                    return "request was successful";
                case eBraveBexError.eBraveBexErrorUnknownUser:
                    return "user name was not found";
                case eBraveBexError.eBraveBexErrorWrongPassword:
                    return "password is not correct";
                case eBraveBexError.eBraveBexErrorUserNameTaken:
                    return "user name is already taken";
                case eBraveBexError.eBraveBexErrorNoResult:
                    return "request got no answer from the server";
                case eBraveBexError.eBraveBexErrorFacebookAccountMismatch:
                    return "account is already connected to a different facebook account";
                case eBraveBexError.eBraveBexErrorFacebookUserNotFound:
                    return "facebook account is not connected to a user";
                case eBraveBexError.eBraveBexErrorItemNotFound:
                    return "item was not found";
                case eBraveBexError.eBraveBexErrorCharacterNotFound:
                    return "character was not found";
                case eBraveBexError.eBraveBexErrorCharacterNameTaken:
                    return "character name is already taken";
                case eBraveBexError.eBraveBexErrorSessionExpired:
                    return "session has expired";
                case eBraveBexError.eBraveBexErrorSessionInvalid:
                    return "session is no longer valid";
                case eBraveBexError.eBraveBexErrorFacebookIDInUse:
                    return "facebook account is already connected to another user";
                case eBraveBexError.eBraveBexErrorCodeAlreadyUsed:
                    return "code has already been used";
                case eBraveBexError.eBraveBexErrorUserNotFoundError:
                    return "character has not been created yet";
                case eBraveBexError.eBraveBexErrorInvalidCode:
                    return "code is not valid";
                default:
                    // For example, error 6, which no case names, gives "request could not be
                    // completed (error 6)".
                    return "request could not be completed (error " + (int)error + ")";
            }
        }
    }
}
