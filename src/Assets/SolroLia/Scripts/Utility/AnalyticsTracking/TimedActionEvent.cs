/// <summary>
/// Static relay for TimedAction progress: ActionUpdated and ActionComplete raise their event only
/// when a handler is attached, and Dispose detaches all handlers.
/// </summary>
public class TimedActionEvent
{
	public delegate void UpdatedEventHandler(TimedAction t);
	
	public static event UpdatedEventHandler Updated;
	
	public static void ActionUpdated( TimedAction t )
	{
		if ( Updated != null)
		{
			Updated( t );
		}
	}

	public delegate void CompleteEventHandler(TimedAction t);

	public static event CompleteEventHandler Complete;

	public static void ActionComplete( TimedAction t )
	{
		if ( Complete != null)
		{
			Complete( t );
		}
	}

	public static void Dispose()
	{
		Updated = null;
		Complete = null;
	}
}
