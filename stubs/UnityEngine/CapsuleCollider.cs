// Stand-in for UnityEngine.CapsuleCollider (raycasts see the bounding box of the default capsule: radius 0.5, height 2, along y).
namespace UnityEngine
{
    public class CapsuleCollider : Collider
    {
        internal override Vector3 Size => new Vector3(1f, 2f, 1f);
    }
}
