/*
 * Cloud type, letting the controller keep clouds in their own pool.
 */
using UnityEngine;

public class ScrollingCloudObject : ScrollingObject
{
	public ScrollingCloudObject()
	{
	}
}
