/*
 * Delegate type for handlers given one Vector3, the new position.
 */
using UnityEngine;

public delegate void UpdatedPositionEventHandler( Vector3 pos );
