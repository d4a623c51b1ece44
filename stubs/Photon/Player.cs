// Stand-in for Photon Realtime's Player: a client in the room with its custom properties.
using ExitGames.Client.Photon;
using Photon.Pun;

namespace Photon.Realtime
{
    public class Player
    {
        public int ActorNumber { get; internal set; } = -1;
        public bool IsLocal { get; }
        public bool IsMasterClient => RoomReference != null && RoomReference.MasterClientId == ActorNumber;
        public Hashtable CustomProperties { get; } = new Hashtable();

        internal Room RoomReference;

        internal Player(bool isLocal)
        {
            IsLocal = isLocal;
        }

        // Merges the values (null removes a key).
        public bool SetCustomProperties(Hashtable propertiesToSet)
        {
            foreach (var pair in propertiesToSet)
            {
                if (pair.Value == null)
                {
                    CustomProperties.Remove(pair.Key);
                }
                else
                {
                    CustomProperties[pair.Key] = pair.Value;
                }
            }
            return true;
        }
    }
}
