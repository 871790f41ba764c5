/// <summary>
/// Event handler signature taking the sender and a SellItemCompletedEventArgs.
/// </summary>
public delegate void SellItemCompletedEventHandler(object sender, SellItemCompletedEventArgs e);
