// Stands in for EZGUI's EZCameraSettings: one of UIManager's uiCameras.
using UnityEngine;

[System.Serializable]
public class EZCameraSettings
{
    public Camera camera;
}
