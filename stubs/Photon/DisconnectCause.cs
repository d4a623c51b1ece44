// Stand-in for Photon Realtime's DisconnectCause (the values this stand-in reports).
namespace Photon.Realtime
{
    public enum DisconnectCause
    {
        ExceptionOnConnect,
        DisconnectByClientLogic,
    }
}
