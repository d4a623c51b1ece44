// Stand-in for Photon Realtime's RoomOptions: settings of a room made by CreateRoom; the room keeps its custom properties.
using ExitGames.Client.Photon;

namespace Photon.Realtime
{
    public class RoomOptions
    {
        public byte MaxPlayers;
        public Hashtable CustomRoomProperties;
        public string[] CustomRoomPropertiesForLobby;
    }
}
