using ExitGames.Client.Photon;

namespace MMO.Client.Unity
{
    /// <summary>
    /// Client peer to the reception (bToRc) or to the game server; its OpManager pairs each reply with
    /// the request that sent it.
    /// </summary>
    public class Peer : PhotonPeer
    {
        public ClientOperationsManager OpManager
        {
            get;
            private set;
        }

        public Peer(IPhotonPeerListener listener, ConnectionProtocol protocolType, bool bToRc)
            : base(listener, protocolType)
        {
            OpManager = new ClientOperationsManager(this);
        }

        /// <summary>
        /// Every frame: the traffic, then the requests whose reply is overdue.
        /// </summary>
        public void Update()
        {
            Service();
            OpManager.Update();
        }
    }
}
