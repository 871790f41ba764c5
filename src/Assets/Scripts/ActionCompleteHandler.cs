/// <summary>
/// Callback signature that receives an ActionData when an action completes.
/// </summary>
public delegate void ActionCompleteHandler( ActionData data );
