// Stand-in for Photon Realtime's Room: the room this process is in, with its players.
using System.Collections.Generic;
using ExitGames.Client.Photon;

namespace Photon.Realtime
{
    public class Room
    {
        public string Name { get; internal set; }
        public byte MaxPlayers { get; set; }
        public bool IsOpen { get; set; } = true;
        public bool IsVisible { get; set; } = true;
        public Hashtable CustomProperties { get; } = new Hashtable();
        public Dictionary<int, Player> Players { get; } = new Dictionary<int, Player>();
        public int PlayerCount => Players.Count;
        public int MasterClientId { get; internal set; }

        internal int NextActorNumber = 1;

        internal Room(string name)
        {
            Name = name;
        }

        // Gives the player the next actor number; the first one in becomes master.
        internal void Add(Player player)
        {
            player.ActorNumber = NextActorNumber++;
            player.RoomReference = this;
            Players[player.ActorNumber] = player;
            if (MasterClientId == 0)
            {
                MasterClientId = player.ActorNumber;
            }
        }
    }
}
