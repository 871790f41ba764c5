// Stands in for the family game service's error codes (ErrorVal in every reply). The values mirror
// BrinoVia.WebServices.Enums.eBraveBexError in src/Assets/BrinoVia/WebServices/Enums/eBraveBexError.cs (this project
// must not reference src, so keep the two in step).
enum FamilyError
{
    Success = 0,
    FacebookAccountMismatch = 5,    // the account is linked to a different facebook id
    FacebookUserNotFound = 7,       // no account has this facebook id
    SessionExpired = 15,
    SessionInvalid = 16,            // unknown session, or replaced by a newer login
    FacebookIDInUse = 17,           // another account is linked to this facebook id
    CodeAlreadyUsed = 19,           // this user has redeemed the code or owns its item already
    UserNotFound = 22,              // the account has no household yet (character creation not finished)
    InvalidCode = 34,

    UnknownUser = 1,
    WrongPassword = 2,
    UserNameTaken = 3,
    ItemNotFound = 8,               // an item, placed item or message the user does not have
    CharacterNotFound = 9,
    CharacterNameTaken = 10
}
