/*
 * Base for objects on the road; only these are collision-tested against the vehicle.
 */
using UnityEngine;

public class ScrollingRoadObject : ScrollingObject
{
	public ScrollingRoadObject()
	{
	}
}
