/// <summary>
/// Delegate type taking the BraveBexFacebookUser the action is for.
/// </summary>
public delegate void LaunchFriendBoxAction( BraveBexFacebookUser friend );
