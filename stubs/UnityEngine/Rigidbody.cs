// Stands in for Unity's Rigidbody: velocities and torque held as set; nothing is simulated.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float maxAngularVelocity = 7f;

        public void AddRelativeTorque(float x, float y, float z, ForceMode mode)
        {
            angularVelocity += transform.TransformDirection(new Vector3(x, y, z));
            if (angularVelocity.magnitude > maxAngularVelocity)
                angularVelocity = angularVelocity.normalized * maxAngularVelocity;
        }
    }

    public enum ForceMode
    {
        Impulse = 1
    }
}
