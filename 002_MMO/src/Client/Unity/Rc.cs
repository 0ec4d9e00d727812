using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using MMO.Client.Unity.Reseption;
using MMO.Common;
using MMO.Common.NetData;
using MMO.Common.Operations;
using UnityEngine;

namespace MMO.Client.Unity
{
    /// <summary>
    /// Reception client. The host makes it with its listener, gives it a peer whose listener it is
    /// (Init connects) and calls Update every frame; once connected it logs in and tells the
    /// listener the account and its token.
    /// </summary>
    public class Rc : IPhotonPeerListener
    {
        public static Rc Instance
        {
            get;
            private set;
        }

        private IRcListener m_listener;
        private NetSettings m_settings;
        private Peer m_peer;

        public ERcConnectState ConnectState
        {
            get;
            private set;
        }

        /// <summary>
        /// Account and connection token from the login, for entering a game server; the token is
        /// null until then.
        /// </summary>
        public int AccountId
        {
            get;
            private set;
        }

        public string Token
        {
            get;
            private set;
        }

        /// <summary>
        /// The account's items from the login; consuming a weapon changes its count.
        /// </summary>
        public List<StaticData.item> Items
        {
            get;
            private set;
        }

        /// <summary>
        /// Box slots, set by the replies to the box requests.
        /// </summary>
        public BoxSlots Boxes
        {
            get;
            private set;
        }

        public Rc(IRcListener listener, NetSettings settings)
        {
            Instance = this;
            m_listener = listener;
            m_settings = settings;
            ConnectState = ERcConnectState.DISCONNECT;
            Items = new List<StaticData.item>();
            Boxes = new BoxSlots();
        }

        /// <summary>
        /// Starts connecting through the peer; false when it could not start.
        /// </summary>
        public bool Init(Peer peer)
        {
            m_peer = peer;
            ConnectState = ERcConnectState.WAITING_FOR_CONNECT;
            if (m_peer.Connect(m_settings.ServerAddress, m_settings.ApplicationName))
                return true;

            ConnectState = ERcConnectState.DISCONNECT;
            return false;
        }

        public void Update()
        {
            if (m_peer != null)
                m_peer.Update();
        }

        /// <summary>
        /// False when there is no peer or it could not send.
        /// </summary>
        public bool RequestOperation(EType eType, IOperationHandler handler, Action<IOperationHandler, EOpRet> finishCallback, bool bReliable = false)
        {
            if (m_peer == null)
                return false;

            return m_peer.OpManager.Send(eType, handler, finishCallback, bReliable);
        }

        #region IPhotonPeerListener

        public void DebugReturn(DebugLevel level, string message)
        {
            if (level == DebugLevel.ERROR)
                Debug.LogError("Rc: " + message);
            else
                Debug.Log("Rc: " + message);
        }

        public void OnOperationResponse(OperationResponse operationResponse)
        {
            m_peer.OpManager.OnOperationResponsed((EType)operationResponse.OperationCode, operationResponse.Parameters, (ReturnCode)operationResponse.ReturnCode);
        }

        /// <summary>
        /// Connect logs in; any other status is the end of the connection, reported once.
        /// </summary>
        public void OnStatusChanged(StatusCode statusCode)
        {
            if (statusCode == StatusCode.Connect)
            {
                ConnectState = ERcConnectState.CONNECT;
                m_listener.OnConnect();
                Login();
                return;
            }

            if (ConnectState == ERcConnectState.DISCONNECT)
                return;

            ConnectState = ERcConnectState.DISCONNECT;
            m_listener.OnDisconnect(statusCode);
        }

        /// <summary>
        /// The reception sends nothing that this client handles.
        /// </summary>
        public void OnEvent(EventData eventData)
        {
            DebugReturn(DebugLevel.INFO, "Event not handled: " + (EDataType)eventData.Code);
        }

        #endregion IPhotonPeerListener

        private void Login()
        {
            var handler = new ClientOperationHandler<MMO.Common.Operations.Login.Request, MMO.Common.Operations.Login.Response>();
            RequestOperation(EType.Login, handler, OnLogin, true);
        }

        private void OnLogin(IOperationHandler handler, EOpRet ret)
        {
            var response = (MMO.Common.Operations.Login.Response)handler.GetResponse();
            if (ret != EOpRet.SUCCESS || response.m_eLoginType < ELoginType.eNORMAL)
            {
                DebugReturn(DebugLevel.ERROR, "Login failed: " + response.m_eLoginType);
                return;
            }

            Items = response.m_vehicles.Select(v => v.Value.ToDbItem(v.Key)).ToList();
            AccountId = response.m_iAccontId;
            Token = response.m_strConnectionToken;
            m_listener.OnLogining(response.m_iAccontId, response.m_strConnectionToken);
        }
    }
}
