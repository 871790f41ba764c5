// Stands in for the camera scripts' ZoomCamera (Penelope-style): only what the game's scripts call.
using UnityEngine;

/// <summary>
/// Zooms its camera by moving it along its view direction from where it started: zoom units forward
/// (negative backs away). The zoom is applied every LateUpdate, and at once by SetZoomForMainCamera.
/// The camera itself is the Component's `camera`.
/// </summary>
public class ZoomCamera : MonoBehaviour
{
    public float zoom;

    private bool _hasOrigin;
    private Vector3 _originLocalPosition;

    public void SetZoomForMainCamera(float newZoom)
    {
        zoom = newZoom;
        ApplyZoom();
    }

    private void LateUpdate()
    {
        ApplyZoom();
    }

    private void ApplyZoom()
    {
        if (!_hasOrigin)
        {
            _originLocalPosition = transform.localPosition;
            _hasOrigin = true;
        }
        transform.localPosition = _originLocalPosition + transform.localRotation * Vector3.forward * zoom;
    }
}
