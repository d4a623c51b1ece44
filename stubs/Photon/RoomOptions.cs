// Stand-in for Photon Realtime's RoomOptions (settings of a room made by CreateRoom; the in-process server has one room kind).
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
