// Stand-in for UnityEngine.Collision: what OnCollisionEnter receives (tests build it for the collider hit).
namespace UnityEngine
{
    public class Collision
    {
        public Collision(Collider collider, Vector3 relativeVelocity)
        {
            this.collider = collider;
            this.relativeVelocity = relativeVelocity;
        }

        public Collider collider { get; }
        public Vector3 relativeVelocity { get; }
        public GameObject gameObject => collider.gameObject;
    }
}
