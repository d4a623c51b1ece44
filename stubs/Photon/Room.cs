// Stand-in for Photon Realtime's Room: the room this process is in, with its players.
using System.Collections.Generic;
using ExitGames.Client.Photon;

namespace Photon.Realtime
{
    public class Room
    {
        public bool IsOpen { get; set; } = true;
        public bool IsVisible { get; set; } = true;
        // The properties it was made with (RoomOptions.CustomRoomProperties), which a random join matches.
        public Hashtable CustomProperties { get; internal set; } = new Hashtable();
        public Dictionary<int, Player> Players { get; } = new Dictionary<int, Player>();
        public int PlayerCount => Players.Count;
        internal int MasterClientId;

        int m_NextActorNumber = 1;

        // Gives the player the next actor number; the first one in becomes master.
        internal void Add(Player player)
        {
            player.ActorNumber = m_NextActorNumber++;
            player.RoomReference = this;
            Players[player.ActorNumber] = player;
            if (MasterClientId == 0)
            {
                MasterClientId = player.ActorNumber;
            }
        }
    }
}
