/*
 * A scrolling building whose Hide also switches every child renderer off, or back on when shown.
 */
using UnityEngine;

public class ScrollingBuildingObject : ScrollingObject
{
	public ScrollingBuildingObject()
	{
	}
	
	protected override void Hide( bool hide )
	{
		base.Hide(hide);
		
		Renderer[] rs = transform.GetComponentsInChildren<Renderer>();
		
		foreach (Renderer r in rs)
		{
			r.enabled = !hide;
		}
	}
}
