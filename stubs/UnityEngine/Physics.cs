// Stands in for Unity's Physics: rays cast against the scene's enabled BoxColliders, nearest first.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            RaycastHit[] hits = RaycastAll(ray, Mathf.Infinity, DefaultRaycastLayers);
            hitInfo = hits.Length > 0 ? hits[0] : new RaycastHit();
            return hits.Length > 0;
        }

        public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            foreach (GameObject go in EngineLoop.SceneObjects())
            {
                if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0)
                    continue;
                foreach (Component c in go.m_components)
                    if (c is BoxCollider box && box.enabled && box.Intersect(ray, out float t) && t <= distance)
                        hits.Add(new RaycastHit { collider = box, point = ray.GetPoint(t), distance = t });
            }
            // Sorted nearest first here; Unity leaves the order of RaycastAll's results undefined.
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        /// <summary>
        /// Always the collider's transform here; Unity gives an attached rigidbody's transform.
        /// </summary>
        public Transform transform { get { return collider == null ? null : collider.transform; } }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
    }

    public static class LayerMask
    {
        // Unity's built-in layers, then the game's own: "GUI" (8), the layer of the EZGUI camera's objects.
        static readonly string[] s_builtIn = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "GUI" };

        public static int NameToLayer(string layerName)
        {
            return System.Array.IndexOf(s_builtIn, layerName);
        }
    }
}
