// Stands in for Unity's Rigidbody: the velocity is held as set (the walking agents move their objects themselves);
// the spin is simulated each frame before Update: the angular velocity (radians a second, in world space) turns the
// object, the angular drag slows it, and below the sleep threshold it comes to rest. The body's mass and inertia are 1.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        const float SleepThreshold = 0.005f; // Unity's default: kinetic energy a unit of mass

        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float maxAngularVelocity = 7f;
        public float angularDrag = 0.05f;

        public void AddRelativeTorque(float x, float y, float z, ForceMode mode)
        {
            angularVelocity += transform.TransformDirection(new Vector3(x, y, z));
            if (angularVelocity.magnitude > maxAngularVelocity)
                angularVelocity = angularVelocity.normalized * maxAngularVelocity;
        }

        internal void Simulate(float deltaTime)
        {
            if (angularVelocity == Vector3.zero)
                return;
            angularVelocity *= Mathf.Max(0f, 1f - deltaTime * angularDrag);
            if (0.5f * angularVelocity.sqrMagnitude < SleepThreshold)
            {
                angularVelocity = Vector3.zero;
                return;
            }
            float degrees = angularVelocity.magnitude * deltaTime / Mathf.Deg2Rad;
            transform.rotation = Quaternion.AngleAxis(degrees, angularVelocity.normalized) * transform.rotation;
        }
    }

    public enum ForceMode
    {
        Impulse = 1
    }
}
