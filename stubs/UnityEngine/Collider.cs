// Stands in for Unity's Collider and BoxCollider: a box in the object's local space that rays can hit.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1f, 1f, 1f);
        public Vector3 center = Vector3.zero;

        internal bool Intersect(Ray ray, out float distance)
        {
            Vector3 origin = transform.InverseTransformPoint(ray.origin) - center;
            Vector3 direction = transform.InverseTransformVector(ray.direction);
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            distance = 0f;
            for (int axis = 0; axis < 3; axis++)
            {
                float half = size[axis] / 2f, o = origin[axis], d = direction[axis];
                if (Mathf.Abs(d) < 1e-8f)
                {
                    if (o < -half - 1e-5f || o > half + 1e-5f)
                        return false;
                    continue;
                }
                float t1 = (-half - o) / d, t2 = (half - o) / d;
                near = Mathf.Max(near, Mathf.Min(t1, t2));
                far = Mathf.Min(far, Mathf.Max(t1, t2));
            }
            if (far < near || far < 0f)
                return false;
            // A ray that starts inside the box hits it at distance 0 in this stub, unlike Unity,
            // whose raycasts do not detect a collider that contains the ray's origin.
            distance = near < 0f ? 0f : near;
            return true;
        }
    }
}
