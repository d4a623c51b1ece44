// Stand-in for PUN's PhotonNetwork: an in-process game server; callbacks reach MonoBehaviourPunCallbacks on the next engine tick.
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using Photon.Realtime;
using UnityEngine;

namespace Photon.Pun
{
    public static class PhotonNetwork
    {
        struct Pending
        {
            public int Frame;
            public Action Work;
        }

        static bool s_Connected;
        static Room s_Room;
        static Player s_LocalPlayer;
        static int s_LastViewID;
        static PhotonHandler s_Handler;
        static readonly List<Pending> s_Queue = new List<Pending>();
        static readonly List<GameObject> s_Instantiated = new List<GameObject>();
        internal static readonly List<MonoBehaviourPunCallbacks> Targets = new List<MonoBehaviourPunCallbacks>();
        internal static readonly Dictionary<int, PhotonView> Views = new Dictionary<int, PhotonView>();
        internal static Room OpenRemoteRoom;

        static PhotonNetwork()
        {
            Engine.Resetting += Reset;
            Reset();
        }

        static void Reset()
        {
            s_Connected = false;
            s_Room = null;
            s_LocalPlayer = new Player(true);
            s_LastViewID = 0;
            s_Handler = null;
            s_Queue.Clear();
            s_Instantiated.Clear();
            Targets.Clear();
            Views.Clear();
            OpenRemoteRoom = null;
            GameVersion = null;
        }

        public static string GameVersion { get; set; }
        public static bool IsConnected => s_Connected;
        public static bool InRoom => s_Room != null;
        public static Room CurrentRoom => s_Room;
        public static Player LocalPlayer => s_LocalPlayer;
        public static bool IsMasterClient => s_LocalPlayer.IsMasterClient;
        public static Player MasterClient => s_Room == null ? null : FindPlayer(s_Room.MasterClientId);
        /// <summary>
        /// Local unscaled engine time, unlike PUN, where this is the server clock that all clients
        /// share.
        /// </summary>
        public static double Time => UnityEngine.Time.unscaledTime;

        public static Player[] PlayerList => s_Room == null ? new Player[0] : s_Room.Players.Values.OrderBy(p => p.ActorNumber).ToArray();
        public static Player[] PlayerListOthers => PlayerList.Where(p => !p.IsLocal).ToArray();

        public static bool ConnectUsingSettings()
        {
            if (s_Connected)
            {
                return false;
            }
            s_Connected = true;
            Post(() =>
            {
                if (s_Connected)
                {
                    Deliver(t => t.OnConnectedToMaster());
                }
            });
            return true;
        }

        // Joins the room opened by PhotonTestServer.OpenRemoteRoom when it has every expected property, else fails next tick.
        public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers)
        {
            if (!s_Connected || s_Room != null)
            {
                return false;
            }
            // expectedMaxPlayers is ignored here, while PUN also filters rooms by it.
            Room room = OpenRemoteRoom;
            if (room == null || (expectedCustomRoomProperties != null && expectedCustomRoomProperties.Any(p => !Equals(room.CustomProperties[p.Key], p.Value))))
            {
                Raise(t => t.OnJoinRandomFailed(32760, "No match found"));
                return true;
            }
            OpenRemoteRoom = null;
            Join(room);
            Raise(t => t.OnJoinedRoom());
            return true;
        }

        public static bool CreateRoom(string roomName, RoomOptions roomOptions)
        {
            if (!s_Connected || s_Room != null)
            {
                return false;
            }
            // The room name and MaxPlayers are ignored, unlike PUN.
            Join(new Room { CustomProperties = roomOptions?.CustomRoomProperties ?? new Hashtable() });
            Raise(t => t.OnJoinedRoom());
            return true;
        }

        public static void Disconnect()
        {
            if (!s_Connected)
            {
                return;
            }
            if (s_Room != null)
            {
                Leave();
            }
            // No OnDisconnected callback is raised here, unlike PUN.
            s_Connected = false;
        }

        public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group = 0)
        {
            // This works outside a room and ignores the group argument, unlike PUN, which refuses
            // to instantiate when not in a room.
            GameObject prefab = Resources.Load<GameObject>(prefabName);
            if (prefab == null)
            {
                return null;
            }
            GameObject go = UnityEngine.Object.Instantiate(prefab, position, rotation);
            // A missing PhotonView is added, whereas PUN rejects a prefab without one.
            PhotonView view = go.GetComponent<PhotonView>() ?? go.AddComponent<PhotonView>();
            view.ViewID = AllocateViewID();
            view.OwnerActorNr = s_LocalPlayer.ActorNumber;
            s_Instantiated.Add(go);
            return go;
        }

        public static void Destroy(PhotonView targetView) => Destroy(targetView.gameObject);

        /// <summary>
        /// There is no ownership check and nothing reaches other players, unlike PUN, where only
        /// the owner or the master client may destroy.
        /// </summary>
        public static void Destroy(GameObject targetGo)
        {
            s_Instantiated.Remove(targetGo);
            UnityEngine.Object.Destroy(targetGo);
        }

        static void Join(Room room)
        {
            s_Room = room;
            room.Add(s_LocalPlayer);
        }

        // Leaving a room removes every networked object instantiated in it.
        static void Leave()
        {
            foreach (GameObject go in s_Instantiated)
            {
                if (go != null)
                {
                    UnityEngine.Object.Destroy(go);
                }
            }
            s_Instantiated.Clear();
            s_Room.Players.Remove(s_LocalPlayer.ActorNumber);
            s_LocalPlayer.RoomReference = null;
            s_LocalPlayer.ActorNumber = -1;
            s_Room = null;
        }

        internal static int AllocateViewID()
        {
            // One counter serves all views, starting at 1, unlike PUN, which gives each actor its
            // own block of IDs.
            return ++s_LastViewID;
        }

        internal static Player FindPlayer(int actorNumber)
        {
            if (actorNumber == s_LocalPlayer.ActorNumber)
            {
                return s_LocalPlayer;
            }
            return s_Room != null && s_Room.Players.TryGetValue(actorNumber, out Player p) ? p : null;
        }

        // Queues work for the next engine tick, run by the hidden handler object.
        internal static void Post(Action work)
        {
            if (s_Handler == null)
            {
                GameObject go = new GameObject("PhotonMono");
                UnityEngine.Object.DontDestroyOnLoad(go);
                s_Handler = go.AddComponent<PhotonHandler>();
            }
            s_Queue.Add(new Pending { Frame = UnityEngine.Time.frameCount, Work = work });
        }

        internal static void Raise(Action<MonoBehaviourPunCallbacks> callback)
        {
            Post(() => Deliver(callback));
        }

        static void Deliver(Action<MonoBehaviourPunCallbacks> callback)
        {
            foreach (MonoBehaviourPunCallbacks target in Targets.ToArray())
            {
                if (target != null)
                {
                    callback(target);
                }
            }
        }

        // Runs what was queued before this frame; work queued meanwhile waits for the next one.
        internal static void RunQueue()
        {
            int frame = UnityEngine.Time.frameCount;
            while (s_Queue.Count > 0 && s_Queue[0].Frame < frame)
            {
                Action work = s_Queue[0].Work;
                s_Queue.RemoveAt(0);
                work();
            }
        }
    }
}
