// Stand-in for the Photon client library (ExitGames.Client.Photon): its enums, the members used.
namespace ExitGames.Client.Photon
{
    public enum ConnectionProtocol : byte
    {
        Udp,
    }

    public enum DebugLevel : byte
    {
        ERROR,
        INFO,
    }

    public enum PeerStateValue : byte
    {
        Disconnected,
        Connecting,
    }

    public enum StatusCode
    {
        Connect,
        Disconnect,
        ExceptionOnConnect,
    }
}
