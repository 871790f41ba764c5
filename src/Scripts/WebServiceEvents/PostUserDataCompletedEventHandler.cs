/// <summary>
/// Event handler signature taking the sender and a PostUserDataCompletedEventArgs.
/// </summary>
public delegate void PostUserDataCompletedEventHandler(object sender, PostUserDataCompletedEventArgs e);
