// Stand-in for the game server's record of an RPC sent towards other players (PhotonTestServer.Sent).
namespace Photon.Pun
{
    public class SentRpc
    {
        public int ViewId;
        public string Method;
        public object[] Args;
        public RpcTarget Target;
    }
}
