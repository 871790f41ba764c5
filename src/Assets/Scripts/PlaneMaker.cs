using UnityEngine;

// Builds flat planes (baseboards, decals) at run time. There is no mesh data here: the plane is a GameObject
// with a MeshRenderer for its material, and, when asked, a BoxCollider of the plane's size.
public class PlaneMaker
{
    public enum Orientation
    {
        Horizontal
    }

    public enum AnchorPoint
    {
        Center
    }

    // A horizontal plane (width along x, length along z) centred on position.
    public GameObject CreatePlane(Vector3 position, float width, float length, Orientation orientation, AnchorPoint anchor, int widthSegments, int lengthSegments, string name, bool addCollider)
    {
        GameObject plane = new GameObject(name);
        plane.transform.position = position;
        plane.AddComponent<MeshRenderer>();

        if (addCollider)
        {
            BoxCollider collider = plane.AddComponent<BoxCollider>();
            collider.size = new Vector3(width, 0f, length);
        }

        return plane;
    }
}
