// Stands in for the Google Analytics plugin's GATargetPlatform: only what the game's scripts call.
using UnityEngine;

/// <summary>
/// The tracking domain to use on one platform.
/// </summary>
public class GATargetPlatform
{
    public RuntimePlatform platform;
    public string domain;
}
