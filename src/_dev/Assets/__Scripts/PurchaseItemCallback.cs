/// <summary>
/// Handler receiving an int errorVal, the StoreItem and the Character involved.
/// </summary>
public delegate void PurchaseItemCallback(int errorVal, StoreItem item, Character ch);
