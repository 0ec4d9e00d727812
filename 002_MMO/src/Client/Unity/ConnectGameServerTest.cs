using System;
using ExitGames.Client.Photon;
using MMO.Common;
using MMO.Common.Operations;
using MMO.Common.World;

namespace MMO.Client.Unity
{
    // тестовый класс для проверки пинов. Как куда подключиться и как отправить операцию
    public class ConnectGameServerTest : IPhotonPeerListener
    {
        private Peer m_peer;

        public Int32 PingTime
        {
            // Throws if m_peer is null.
            get { return m_peer.RoundTripTime; }
        }

        public PeerStateValue State
        {
            get { return m_peer.PeerState; }
        }
        public bool Connect(string address)
        {
            return true;
        }

        public void Disconnect()
        {
            if (m_peer == null)
                return;
            // Service is called right after Disconnect so the disconnect is sent immediately,
            // before the peer is dropped.
            m_peer.Disconnect();
            m_peer.Service();
            m_peer = null;
        }

        // отправка сообщения с указанием обработчика этой операции. bReliable передавать TRUE только для важных операций (авторизации) - эти операции должны сохраняться сервером
        public bool RequestOperation(EType eType, IOperationHandler handler, Action<IOperationHandler, EOpRet> finishCallback, bool bReliable = false)
        {
            // Returns false when there is no peer.
            if (m_peer == null)
                return false;

            return true;
        }

        // регулярный визов из игрового цикла для обработки сообщений игрового сервера - не универсальный метод - все подключения выполняются в основном там, где вызывается 
        public void OnUpdate()
        {
           // Must be called each frame, or queued peer traffic is not processed.
           if( m_peer != null)
            m_peer.Service();
        }

        public void DebugReturn(DebugLevel level, string message)
        {

        }

        // обработчики сообщений сервера
        public void OnEvent(EventData eventData)
        {

        }

        public void OnOperationResponse(OperationResponse operationResponse)
        {
        }

        public void OnStatusChanged(StatusCode statusCode)
        {
        }
    }
}
