// Stand-in for UnityEngine.Collider: a shape that Physics raycasts hit (as a box in its local space).
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        // The local box the ray is tested against.
        internal virtual Vector3 Center => Vector3.zero;
        internal virtual Vector3 Size => Vector3.one;
    }
}
