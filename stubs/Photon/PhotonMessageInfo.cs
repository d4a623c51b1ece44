// Stand-in for PUN's PhotonMessageInfo: who sent an RPC, on which view, at what network time.
using Photon.Realtime;

namespace Photon.Pun
{
    public struct PhotonMessageInfo
    {
        public readonly Player Sender;
        public readonly PhotonView photonView;
        public double SentServerTime { get; }

        public PhotonMessageInfo(Player sender, double sentServerTime, PhotonView view)
        {
            Sender = sender;
            SentServerTime = sentServerTime;
            photonView = view;
        }
    }
}
