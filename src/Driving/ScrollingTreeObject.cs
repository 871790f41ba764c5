/// <summary>
/// Tree type, letting the controller keep trees in their own pool.
/// </summary>
public class ScrollingTreeObject : ScrollingObject
{
	public ScrollingTreeObject()
	{
	}
}
