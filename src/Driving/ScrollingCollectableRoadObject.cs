/*
 * Road object type that the controller counts as a collected safety point.
 */
using UnityEngine;

public class ScrollingCollectableRoadObject : ScrollingRoadObject
{
	public ScrollingCollectableRoadObject()
	{
	}
}
