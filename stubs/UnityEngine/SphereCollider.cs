// Stand-in for UnityEngine.SphereCollider (raycasts see the bounding box of the default radius 0.5).
namespace UnityEngine
{
    public class SphereCollider : Collider { }
}
