using UnityEngine;

/// <summary>
/// Monobehaivour created exclusively so an item can be added into the hud made for showing total item count.
/// This exists by itself with the only reason being that 3D text items in EZGui couldn't be found with GetComponent on it directly.
/// </summary>
public class ItemCount : SpriteText
{
}
