// Stand-in for PUN's RpcTarget (the targets used).
namespace Photon.Pun
{
    public enum RpcTarget
    {
        All,
        Others,
        MasterClient,
    }
}
