// Stand-in for UnityEngine.CapsuleCollider (raycasts see its bounding box).
namespace UnityEngine
{
    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;
        internal override Vector3 Center => center;

        internal override Vector3 Size
        {
            get
            {
                float d = 2f * radius, h = Mathf.Max(height, d);
                return new Vector3(direction == 0 ? h : d, direction == 1 ? h : d, direction == 2 ? h : d);
            }
        }
    }
}
