/// <summary>
/// Event handler signature taking the sender and a GetMessagesCompletedEventArgs.
/// </summary>
public delegate void GetMessagesCompletedEventHandler(object sender, GetMessagesCompletedEventArgs e);
