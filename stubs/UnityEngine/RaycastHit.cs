// Stand-in for UnityEngine.RaycastHit.
namespace UnityEngine
{
    public struct RaycastHit
    {
        internal RaycastHit(Vector3 point, float distance)
        {
            this.point = point;
            this.distance = distance;
        }

        /// <summary>
        /// Unlike Unity, no collider or normal.
        /// </summary>
        public Vector3 point { get; }
        public float distance { get; }
    }
}
