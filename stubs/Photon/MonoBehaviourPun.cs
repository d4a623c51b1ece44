// Stand-in for PUN's MonoBehaviourPun: the base of PUN's behaviours.
using UnityEngine;

namespace Photon.Pun
{
    public class MonoBehaviourPun : MonoBehaviour
    {
    }
}
