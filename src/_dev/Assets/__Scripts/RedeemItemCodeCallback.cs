/// <summary>
/// Handler receiving an int errorVal and a long itemId.
/// </summary>
public delegate void RedeemItemCodeCallback(int errorVal, long itemId);
