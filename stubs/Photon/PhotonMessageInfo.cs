// Stand-in for PUN's PhotonMessageInfo: who sent an RPC, at what network time.
using Photon.Realtime;

namespace Photon.Pun
{
    public struct PhotonMessageInfo
    {
        public readonly Player Sender;
        public double SentServerTime { get; }

        public PhotonMessageInfo(Player sender, double sentServerTime)
        {
            Sender = sender;
            SentServerTime = sentServerTime;
        }
    }
}
