/*
 * Delegate type for handlers given one GameObject, the pile.
 */
using UnityEngine;

public delegate void CleanupDirtPileEventHandler( GameObject pile );
