/*
 * Acts as a Photon-style peer that does no network I/O. Outgoing operations are queued and
 * answered by an in-process LocalServer, and server events are queued as EventData for the
 * listener. Nothing is processed until Service runs. Service reports a pending connect, runs every
 * queued request, hands the replies to OpManager and then delivers queued events. The peer also
 * holds money, gold and an item table; the two counters are loaded from PlayerPrefs on
 * construction and saved only by WriteToDb.
 */
using System;
using System.Collections.Generic;
using MMO.Common;
using MMO.Common.NetData;
using MMO.Common.Operations;

namespace MMO.Client.Unity.LocalGame
{
    public class PeerLocalServer : Peer
    {
        LocalServer m_server;

        List<LocalOperationData> m_queue2Server;

        List<ExitGames.Client.Photon.EventData> m_incommingEvents;

        public PeerLocalServer(ExitGames.Client.Photon.IPhotonPeerListener listener, ExitGames.Client.Photon.ConnectionProtocol protocolType, bool bToRc)
            : base(listener, protocolType, bToRc)
        {
            // The server receives this peer so that the handlers it registers are given a
            // reference to it.
            m_server = new LocalServer(this, bToRc);
            m_queue2Server = new List<LocalOperationData>();
            m_incommingEvents = new List<ExitGames.Client.Photon.EventData>();

            UnityEngine.Debug.Log("Instance Local Game");

            m_money = UnityEngine.PlayerPrefs.GetInt("sv_m_money", 0);
            m_gold = UnityEngine.PlayerPrefs.GetInt("sv_m_gold", 0);
            Token = "LOCAL_GAME";
        }

        public string Token { get; private set; }

        /// <summary>
        /// This is static, so ids are shared by every instance in the process. The first NextItemId
        /// read yields 10000 and the next 10001, and every read consumes one id.
        /// </summary>
        private static int s_itemId = 9999;

        public int NextItemId
        {
            get { s_itemId++; return s_itemId; }
        }

        Dictionary<int, ItemSubscribed> m_svItems = new Dictionary<int, ItemSubscribed>();
        public Dictionary<int, ItemSubscribed> Items
        {
            get { return m_svItems; }
        }

        public void AddSvItem(ItemSubscribed item)
        {
            // Dictionary.Add throws ArgumentException if an item with the same m_itemId is already
            // stored.
            m_svItems.Add(item.m_itemId,item);
        }

        bool m_connetRequest = false;

        #region Peer members

        public override bool Connect(string serverAddress, string applicationName)
        {
            // No connection is made. The flag only makes the next Service call report
            // StatusCode.Connect to the listener.
            m_connetRequest = true;
            UnityEngine.Debug.Log("LG - connect");
            return true;
        }

        public override void Disconnect()
        {
            UnityEngine.Debug.Log("LG - disconnect");
        }

        public override bool DispatchIncomingCommands()
        {
            return true;
        }

        public override void FetchServerTimestamp()
        {
            
        }

        class OpResponce
        {
            public Dictionary<byte, object> data;
            public ReturnCode code;
            public EType op;
        }

        public void SendEvent2Client(Data data)
        {
            var ed = new ExitGames.Client.Photon.EventData();
            // The event code and parameters come from the Data object, and the event waits in the
            // queue until the next Service.
            ed.Code = data.EventDataId;
            ed.Parameters = data.To();
            m_incommingEvents.Add(ed);
        }

        public override bool OpCustom(byte customOpCode, Dictionary<byte, object> customOpParameters, bool sendReliable)
        {
            // sendReliable is ignored. The request is only queued and runs on the next Service, so
            // this always returns true.
            var da = new LocalOperationData();
            da.m_customOpCode = customOpCode;
            da.m_customOpParameters = customOpParameters;
            m_queue2Server.Add(da);
            return true;
        }

        public override bool SendAcksOnly()
        {
            return false;
        }

        public override bool SendOutgoingCommands()
        {
            return true;
        }

        public override void Service()
        {
            if (m_connetRequest)
            {
                Listener.OnStatusChanged(ExitGames.Client.Photon.StatusCode.Connect);
                m_connetRequest = false;
            }

            // Replies are collected first and dispatched only after the queue is cleared. A
            // request whose handler throws is logged and dropped without stopping the others.
            var opResponce = new List<OpResponce>();

            foreach (var reqData in m_queue2Server)
            {
                try
                {
                    var data = new OpResponce();
                    data.data = m_server.InvokeOp(reqData, out data.code);
                    data.op = (EType)reqData.m_customOpCode;
                    opResponce.Add(data);
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogError(e.ToString());
                }
            }
            
            // Requests queued after this point, for example by response handlers, wait for the
            // next Service call.
            m_queue2Server.Clear();

            foreach (var resp in opResponce)
            {
                try
                {
                    OpManager.OnOperationResponsed(resp.op, resp.data, resp.code);
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogError(e.ToString());
                }
            }

            // Events added by SendEvent2Client while the requests ran are delivered in this same
            // call, after the replies.
            foreach (var ed in m_incommingEvents)
            {
                try
                {
                    Listener.OnEvent(ed);
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogError(e.ToString());
                }
            }
            m_incommingEvents.Clear();
        }

        public override void StopThread()
        {
        }
        #endregion Peer members

        #region MONEYS
        public int m_money = 0;
        public int m_gold = 0;

        /// <summary>
        /// Only the in-memory counter changes, and nothing reaches PlayerPrefs until WriteToDb is
        /// called.
        /// </summary>
        public void AddMoney(int add)
        {
            this.m_money += add;
        }

        public void AddGold(int add)
        {
            this.m_gold += add;
        }

        #endregion MONEYS

        public void WriteToDb()
        {
            // PlayerPrefs.Save writes both keys out so the constructor can read them back in a
            // later session.
            UnityEngine.PlayerPrefs.SetInt("sv_m_money", m_money);
            UnityEngine.PlayerPrefs.SetInt("sv_m_gold", m_gold);
            UnityEngine.PlayerPrefs.Save();
        }
    }
}
