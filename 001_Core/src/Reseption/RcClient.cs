/*
 * Wraps the connection to the reception server in a lazily created singleton. The first read of
 * Instance builds an Rc, with this object as its listener, and a UDP Peer; Connect then starts the
 * session. Connection state changes go to OnChangeConnectState on a connect attempt, on connection
 * and on disconnect, and a disconnect sends the game back to the Start scene. The owner has to
 * call OnUpdate regularly, because nothing here calls Rc.Update by itself.
 */
using System;
using ExitGames.Client.Photon;
using MMO.Client.Unity;
using MMO.Client.Unity.Reseption;
using UnityEngine;
using Core;

namespace Reseption
{

    public class RcClient : IRcListener
    {
        /// <summary>
        /// Static and shared, so values such as ServerAddress must be set before Connect, and they
        /// survive a reset of Instance.
        /// </summary>
        public static GameSettings Settings = new GameSettings();

        private Rc m_rc;
        private Peer m_peer;
        public Action<ERcConnectState> OnChangeConnectState;

        private static RcClient s_rc;
        public static RcClient Instance
        {
            get
            {
                if (s_rc == null)
                {
                    s_rc = new RcClient();
                    s_rc.Init();
                }
                return s_rc;
            }
            // Any assignment discards the current instance whatever value is given; the next read
            // creates and initialises a fresh one.
            set
            {
                s_rc = null;
            }
        }

        public ERcConnectState ConnectState
        {
            get { return m_rc.ConnectState; }
        }

        public Rc Rc
        {
            get { return m_rc; }
        }


        public void Init()
        {
            m_rc = new Rc(this,Settings);

            m_peer = new Peer(m_rc, ConnectionProtocol.Udp, true);
        }

        public void OnUpdate()
        {
            m_rc.Update();
        }

        public bool Connect()
        {
            Debug.Log(string.Format("Start connecting to <{0}>", Settings.ServerAddress));
            bool started = m_rc.Init(m_peer);
            if (OnChangeConnectState!=null)
                OnChangeConnectState(this.ConnectState);

            return started;
        }

        #region Implementation of IRcListener

        public void OnConnect()
        {
            Debug.Log("Connected to reseption.");

            if (OnChangeConnectState!=null)
                OnChangeConnectState(this.ConnectState);
        }

        public void Disconnect()
        {
            m_peer.Disconnect();
        }

        public void OnDisconnect(StatusCode returnCode)
        {
            Debug.Log("Disconnect from reseption. Code:" + returnCode);
            if (OnChangeConnectState != null)
                OnChangeConnectState(this.ConnectState);
            Application.LoadLevel("Start");
        }

        /// <summary>
        /// Авторизация вещёнки.
        /// </summary>
        /// <param name="iAccountId">ID игрового аккаунта</param>
        /// <param name="strToken">Токен аккаунта</param>
        public void OnLogining(int iAccountId, string strToken)
        { 
        }

        #endregion
    }
}
