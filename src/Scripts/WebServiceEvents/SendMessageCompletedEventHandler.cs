/// <summary>
/// Event handler signature taking the sender and a SendMessageCompletedEventArgs.
/// </summary>
public delegate void SendMessageCompletedEventHandler(object sender, SendMessageCompletedEventArgs e);
