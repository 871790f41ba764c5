/// <summary>
/// Event handler signature taking the sender and a LoginUserCompletedEventArgs.
/// </summary>
public delegate void LoginUserCompletedEventHandler(object sender, LoginUserCompletedEventArgs e);
