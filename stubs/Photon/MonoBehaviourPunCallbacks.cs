// Stand-in for PUN's MonoBehaviourPunCallbacks: enabled instances hear the network callbacks (on the next engine tick).
using Photon.Realtime;

namespace Photon.Pun
{
    public class MonoBehaviourPunCallbacks : MonoBehaviourPun
    {
        public virtual void OnEnable()
        {
            PhotonNetwork.Targets.Add(this);
        }

        public virtual void OnDisable()
        {
            PhotonNetwork.Targets.Remove(this);
        }

        public virtual void OnConnectedToMaster() { }
        public virtual void OnJoinedRoom() { }
        public virtual void OnJoinRandomFailed(short returnCode, string message) { }
        public virtual void OnPlayerEnteredRoom(Player newPlayer) { }
        public virtual void OnPlayerLeftRoom(Player otherPlayer) { }
    }
}
