// Stand-in for the Photon game server, seen from the test side: remote players, their rooms, RPCs and properties.
using System.Collections.Generic;
using ExitGames.Client.Photon;
using Photon.Realtime;
using UnityEngine;

namespace Photon.Pun
{
    public static class PhotonTestServer
    {
        public static List<SentRpc> Sent { get; } = new List<SentRpc>();
        static PhotonTestServer() => Engine.Resetting += Sent.Clear;

        // Joins the current room (OnPlayerEnteredRoom next tick).
        public static Player AddRemotePlayer()
        {
            Player player = new Player(false);
            PhotonNetwork.CurrentRoom.Add(player);
            PhotonNetwork.Raise(t => t.OnPlayerEnteredRoom(player));
            return player;
        }

        // Leaves the current room (OnPlayerLeftRoom next tick); if it was the master, the lowest remaining actor takes over.
        public static void RemoveRemotePlayer(Player player)
        {
            Room room = PhotonNetwork.CurrentRoom;
            bool wasMaster = player.IsMasterClient;
            room.Players.Remove(player.ActorNumber);
            player.RoomReference = null;
            PhotonNetwork.Raise(t => t.OnPlayerLeftRoom(player));
            if (wasMaster)
            {
                room.MasterClientId = PhotonNetwork.PlayerList[0].ActorNumber;
            }
        }

        // A room with a remote master (actor 1), made with these properties, that the next matching JoinRandomRoom finds.
        public static void OpenRemoteRoom(Hashtable customProperties)
        {
            Room room = new Room { CustomProperties = customProperties };
            room.Add(new Player(false));
            PhotonNetwork.OpenRemoteRoom = room;
        }

        // Delivers an RPC from a remote player to the view's [PunRPC] methods on the next tick.
        public static void SendRpc(Player sender, int viewId, string method, params object[] args)
        {
            double sentTime = PhotonNetwork.Time;
            PhotonNetwork.Post(() =>
            {
                if (PhotonNetwork.Views.TryGetValue(viewId, out PhotonView view) && view != null)
                {
                    view.Execute(method, args, sender, sentTime);
                }
            });
        }

        public static void SetProperties(Player player, Hashtable props)
        {
            player.SetCustomProperties(props);
        }
    }
}
