// Stands in for the SimpleAI library's SteeringAgentComponent: only what the game's scripts call (the type).
using UnityEngine;

/// <summary>
/// The steering side of an agent; the straight-line NavigationAgentComponent does the moving.
/// </summary>
public class SteeringAgentComponent : MonoBehaviour
{
}
