// Stand-in for PUN's MonoBehaviourPun: a behaviour with its object's PhotonView.
using UnityEngine;

namespace Photon.Pun
{
    public class MonoBehaviourPun : MonoBehaviour
    {
        public PhotonView photonView => GetComponent<PhotonView>();
    }
}
