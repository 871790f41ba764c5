/*
 * A SpriteText subclass that adds no members of its own.
 */
using UnityEngine;

public class QuestCount : SpriteText
{
}
