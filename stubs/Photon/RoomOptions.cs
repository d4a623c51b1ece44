// Stand-in for Photon Realtime's RoomOptions (settings of a room made by CreateRoom).
using ExitGames.Client.Photon;

namespace Photon.Realtime
{
    public class RoomOptions
    {
        public byte MaxPlayers;
        public bool IsOpen = true;
        public bool IsVisible = true;
        public Hashtable CustomRoomProperties;
        public string[] CustomRoomPropertiesForLobby = new string[0];
    }
}
