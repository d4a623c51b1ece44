// Stand-in for UnityEngine.Rigidbody without a physics engine: it keeps its velocities and takes forces (as one physics step).
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) => velocity += Change(force, mode);
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) => angularVelocity += Change(torque, mode);
        public void MovePosition(Vector3 position) => transform.position = position;

        public void Sleep()
        {
            velocity = Vector3.zero;
            angularVelocity = Vector3.zero;
        }

        Vector3 Change(Vector3 f, ForceMode mode)
        {
            if (isKinematic) return Vector3.zero;
            switch (mode)
            {
                case ForceMode.Impulse: return f / mass;
                case ForceMode.VelocityChange: return f;
                case ForceMode.Acceleration: return f * Time.fixedDeltaTime;
                default: return f * Time.fixedDeltaTime / mass;
            }
        }
    }
}
