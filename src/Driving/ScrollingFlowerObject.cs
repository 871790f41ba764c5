/*
 * Flower type, letting the controller keep flowers in their own pool.
 */
using UnityEngine;

public class ScrollingFlowerObject : ScrollingObject
{
	public ScrollingFlowerObject()
	{
	}
}
