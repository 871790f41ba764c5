/// <summary>
/// Event handler signature taking the sender and a SendGiftCompletedEventArgs.
/// </summary>
public delegate void SendGiftCompletedEventHandler(object sender, SendGiftCompletedEventArgs e);
