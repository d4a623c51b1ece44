// Stand-in for PUN's RpcTarget.
namespace Photon.Pun
{
    public enum RpcTarget
    {
        All,
        Others,
        MasterClient,
        AllBuffered,
        OthersBuffered,
        AllViaServer,
    }
}
