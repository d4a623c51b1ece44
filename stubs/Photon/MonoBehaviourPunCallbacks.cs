// Stand-in for PUN's MonoBehaviourPunCallbacks: enabled instances hear the network callbacks (on the next engine tick).
using ExitGames.Client.Photon;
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
        public virtual void OnDisconnected(DisconnectCause cause) { }
        public virtual void OnCreatedRoom() { }
        public virtual void OnCreateRoomFailed(short returnCode, string message) { }
        public virtual void OnJoinedRoom() { }
        public virtual void OnJoinRandomFailed(short returnCode, string message) { }
        public virtual void OnLeftRoom() { }
        public virtual void OnPlayerEnteredRoom(Player newPlayer) { }
        public virtual void OnPlayerLeftRoom(Player otherPlayer) { }
        public virtual void OnMasterClientSwitched(Player newMasterClient) { }
        public virtual void OnPlayerPropertiesUpdate(Player targetPlayer, Hashtable changedProps) { }
    }
}
