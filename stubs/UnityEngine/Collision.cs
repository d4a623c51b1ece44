// Stand-in for UnityEngine.Collision: what OnCollisionEnter receives (tests build it for the collider hit).
namespace UnityEngine
{
    public class Collision
    {
        public Collision(Collider collider)
        {
            this.collider = collider;
        }

        public Collider collider { get; }
        public GameObject gameObject => collider.gameObject;
    }
}
