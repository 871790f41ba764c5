// Stands in for EZGUI's EZScreenPlacement: puts its object at screenPos, in screen pixels (origin bottom-left,
// as Unity's screen points) and z units in front of renderCamera.
using UnityEngine;

public class EZScreenPlacement : MonoBehaviour
{
    public Camera renderCamera;
    public Vector3 screenPos;

    public void PositionOnScreen()
    {
        Camera cam = renderCamera != null ? renderCamera : Camera.main;
        if (cam == null)
        {
            return;
        }
        // The point of the ray through screenPos whose depth along the camera's forward axis is screenPos.z.
        Ray ray = cam.ScreenPointToRay(screenPos);
        Vector3 forward = cam.transform.forward;
        float along = Vector3.Dot(ray.direction, forward);
        if (along <= 0f)
        {
            return;
        }
        float distance = (screenPos.z - Vector3.Dot(ray.origin - cam.transform.position, forward)) / along;
        transform.position = ray.origin + ray.direction * distance;
    }
}
