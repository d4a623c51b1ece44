// Stand-in for UnityEngine.Collision: what OnCollisionEnter receives (the start's "hit" builds it for the pin touched).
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
