/*
 * Pushes a ball that enters this trigger: colliders on the Ball layer that have a rigidbody get an
 * instant impulse along the trigger's forward axis, scaled by force, and the ball shows its
 * speed-up effect.
 */
using UnityEngine;

namespace Stage{
    public class TriggerAddForce : MonoBehaviour
    {
        public float force = 0.5f;
        private void OnTriggerEnter(Collider other) {
            if (other.gameObject.layer == LayerMask.NameToLayer("Ball") && other.attachedRigidbody != null)
            {
                other.attachedRigidbody.AddForce(transform.forward * force, ForceMode.Impulse);
                BallController bc = other.gameObject.GetComponentInParent<BallController>();
                if(bc != null){
                    bc.AttachSpeedUpEffect();
                }
            }
        }
    }
}
