// Stand-in for the Photon client library (ExitGames.Client.Photon): a peer without network. Connect
// returns true and the next Service tells the listener that no server answered.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
    public class PhotonPeer
    {
        bool m_connectRequest;

        public PhotonPeer(IPhotonPeerListener listener, ConnectionProtocol protocolType)
        {
            Listener = listener;
            PeerState = PeerStateValue.Disconnected;
        }

        public IPhotonPeerListener Listener { get; private set; }

        public PeerStateValue PeerState { get; private set; }

        /// <summary>
        /// No packet ever travels, so no round trip is measured.
        /// </summary>
        public int RoundTripTime { get; private set; }

        public virtual bool Connect(string serverAddress, string applicationName)
        {
            m_connectRequest = true;
            PeerState = PeerStateValue.Connecting;
            return true;
        }

        public virtual void Disconnect()
        {
            m_connectRequest = false;
            PeerState = PeerStateValue.Disconnected;
        }

        public virtual void Service()
        {
            DispatchIncomingCommands();
            SendOutgoingCommands();
        }

        /// <summary>
        /// The only incoming news is the failed connect: reported once, then the peer is disconnected.
        /// </summary>
        public virtual bool DispatchIncomingCommands()
        {
            if (!m_connectRequest)
                return false;

            m_connectRequest = false;
            PeerState = PeerStateValue.Disconnected;
            Listener.DebugReturn(DebugLevel.ERROR, "No server answered.");
            Listener.OnStatusChanged(StatusCode.ExceptionOnConnect);
            Listener.OnStatusChanged(StatusCode.Disconnect);
            return true;
        }

        /// <summary>
        /// Nothing is ever queued to send: false means nothing is left to send.
        /// </summary>
        public virtual bool SendOutgoingCommands()
        {
            return false;
        }

        public virtual bool SendAcksOnly()
        {
            return false;
        }

        /// <summary>
        /// There is no server to ask for its time.
        /// </summary>
        public virtual void FetchServerTimestamp()
        {
        }

        /// <summary>
        /// No background thread is ever started.
        /// </summary>
        public virtual void StopThread()
        {
        }

        /// <summary>
        /// Without a connection nothing can be sent.
        /// </summary>
        public virtual bool OpCustom(byte customOpCode, Dictionary<byte, object> customOpParameters, bool sendReliable)
        {
            return false;
        }
    }
}
