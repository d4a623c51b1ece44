// Stand-in for UnityEngine.Rigidbody without a physics engine: it keeps its velocities and takes impulses (mass 1).
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public bool isKinematic { get; set; }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (!isKinematic) velocity += force;
        }
    }
}
