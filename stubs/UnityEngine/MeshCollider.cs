// Stand-in for UnityEngine.MeshCollider (no meshes here: raycasts see a unit box).
namespace UnityEngine
{
    public class MeshCollider : Collider
    {
        public bool convex { get; set; }
    }
}
