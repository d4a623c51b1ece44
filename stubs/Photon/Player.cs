// Stand-in for Photon Realtime's Player: a client in the room with its custom properties.
using System;
using ExitGames.Client.Photon;
using Photon.Pun;

namespace Photon.Realtime
{
    public class Player
    {
        public int ActorNumber { get; internal set; } = -1;
        public string NickName { get; set; }
        public string UserId { get; } = Guid.NewGuid().ToString();
        public bool IsLocal { get; }
        public bool IsMasterClient => RoomReference != null && RoomReference.MasterClientId == ActorNumber;
        public Hashtable CustomProperties { get; } = new Hashtable();

        internal Room RoomReference;

        internal Player(string nickName, bool isLocal)
        {
            NickName = nickName;
            IsLocal = isLocal;
        }

        // Merges the values (null removes a key); in a room everyone hears OnPlayerPropertiesUpdate next tick.
        public bool SetCustomProperties(Hashtable propertiesToSet)
        {
            Hashtable changed = new Hashtable();
            foreach (var pair in propertiesToSet)
            {
                changed[pair.Key] = pair.Value;
                if (pair.Value == null)
                {
                    CustomProperties.Remove(pair.Key);
                }
                else
                {
                    CustomProperties[pair.Key] = pair.Value;
                }
            }
            if (RoomReference != null)
            {
                PhotonNetwork.Raise(t => t.OnPlayerPropertiesUpdate(this, changed));
            }
            return true;
        }
    }
}
