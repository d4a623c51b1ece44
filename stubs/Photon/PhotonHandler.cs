// Stand-in for PUN's hidden PhotonHandler: runs the queued network work once per engine frame.
using UnityEngine;

namespace Photon.Pun
{
    internal class PhotonHandler : MonoBehaviour
    {
        void Update()
        {
            PhotonNetwork.RunQueue();
        }
    }
}
