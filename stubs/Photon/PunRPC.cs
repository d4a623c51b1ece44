// Stand-in for PUN's [PunRPC] attribute marking methods callable through PhotonView.RPC.
using System;

namespace Photon.Pun
{
    [AttributeUsage(AttributeTargets.Method)]
    public class PunRPC : Attribute
    {
    }
}
