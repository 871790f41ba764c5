/// <summary>
/// Event handler signature taking the sender and a GetUserDataCompletedEventArgs.
/// </summary>
public delegate void GetUserDataCompletedEventHandler(object sender, GetUserDataCompletedEventArgs e);
