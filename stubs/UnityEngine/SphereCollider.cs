// Stand-in for UnityEngine.SphereCollider (raycasts see its bounding box).
namespace UnityEngine
{
    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        internal override Vector3 Center => center;
        internal override Vector3 Size => Vector3.one * (2f * radius);
    }
}
