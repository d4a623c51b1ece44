// Stand-in for PUN's PhotonView: a networked object's id, owner and RPCs by name to [PunRPC] methods.
using System.Reflection;
using Photon.Realtime;
using UnityEngine;

namespace Photon.Pun
{
    public class PhotonView : MonoBehaviour
    {
        int m_ViewID;

        // 0 = a scene view, controlled by the master client.
        internal int OwnerActorNr;

        public int ViewID
        {
            get
            {
                // Reading an unset ID allocates one here, while PUN's getter just returns 0.
                if (m_ViewID == 0)
                {
                    ViewID = PhotonNetwork.AllocateViewID();
                }
                return m_ViewID;
            }
            set
            {
                m_ViewID = value;
                PhotonNetwork.Views[value] = this;
            }
        }

        public bool IsMine => OwnerActorNr == 0 ? PhotonNetwork.IsMasterClient : OwnerActorNr == PhotonNetwork.LocalPlayer.ActorNumber;

        // Local targets run at once; targets that reach other players are recorded for tests.
        public void RPC(string methodName, RpcTarget target, params object[] parameters)
        {
            bool local = target == RpcTarget.All || (target == RpcTarget.MasterClient && PhotonNetwork.IsMasterClient);
            bool remote = target != RpcTarget.MasterClient || !PhotonNetwork.IsMasterClient;
            if (remote)
            {
                PhotonTestServer.Sent.Add(new SentRpc { ViewId = ViewID, Method = methodName, Args = parameters, Target = target });
            }
            if (local)
            {
                Execute(methodName, parameters, PhotonNetwork.LocalPlayer, PhotonNetwork.Time);
            }
        }

        // Calls every [PunRPC] method of that name on this object's behaviours; a trailing PhotonMessageInfo is filled in.
        internal void Execute(string methodName, object[] args, Player sender, double sentTime)
        {
            args = args ?? new object[0];
            foreach (MonoBehaviour behaviour in GetComponentsInChildren<MonoBehaviour>(true))
            {
                if (behaviour.gameObject != gameObject)
                {
                    continue;
                }
                foreach (MethodInfo method in behaviour.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    // A method with this name but the wrong parameter count is skipped silently,
                    // and so is a missing method, where PUN logs an error.
                    if (method.Name != methodName || !method.IsDefined(typeof(PunRPC), true))
                    {
                        continue;
                    }
                    ParameterInfo[] ps = method.GetParameters();
                    if (ps.Length == args.Length + 1 && ps[args.Length].ParameterType == typeof(PhotonMessageInfo))
                    {
                        object[] full = new object[ps.Length];
                        args.CopyTo(full, 0);
                        full[args.Length] = new PhotonMessageInfo(sender, sentTime);
                        method.Invoke(behaviour, full);
                    }
                    else if (ps.Length == args.Length)
                    {
                        method.Invoke(behaviour, args);
                    }
                }
            }
        }
    }
}
