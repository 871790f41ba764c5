/// <summary>
/// Event handler signature taking the sender and a PurchaseItemCompletedEventArgs.
/// </summary>
public delegate void PurchaseItemCompletedEventHandler(object sender, PurchaseItemCompletedEventArgs e);
