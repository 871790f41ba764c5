/*
 * Road object type that the controller treats as an obstacle costing a life.
 */
using UnityEngine;

public class ScrollingRoadObstacleObject : ScrollingRoadObject
{
	public ScrollingRoadObstacleObject()
	{
	}
}
