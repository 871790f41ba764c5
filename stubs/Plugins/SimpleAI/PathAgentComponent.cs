// Stands in for the SimpleAI library's PathAgentComponent: only what the game's scripts call.
using UnityEngine;

/// <summary>
/// The path side of an agent; cancelling its request stops the NavigationAgentComponent on the same GameObject.
/// </summary>
public class PathAgentComponent : MonoBehaviour
{
    public void CancelActiveRequest()
    {
        NavigationAgentComponent navigation = GetComponent<NavigationAgentComponent>();
        if (navigation != null)
        {
            navigation.CancelActiveRequest();
        }
    }
}
