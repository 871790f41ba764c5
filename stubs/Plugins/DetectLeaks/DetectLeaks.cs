// Stands in for the DetectLeaks debug overlay (Unify-wiki style): only what the game's scripts call.
using UnityEngine;

/// <summary>
/// The game toggles its enabled / verbose / all switches; nothing is drawn here.
/// </summary>
public class DetectLeaks : MonoBehaviour
{
    public bool verbose;
    public bool all;
}
