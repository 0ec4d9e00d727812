using System;
using System.Collections.Generic;
using System.Linq;
using MMO.Common;
using MMO.Common.Operations;
using UnityEngine;

namespace MMO.Client.Unity
{
    /// <summary>
    /// Client side of the requests: each request gets a Subscription number that the server copies
    /// into its reply, so the reply finds its handler and finish callback. A request without a reply
    /// for RESPONSE_TIMEOUT seconds fails with OnNoResponce.
    /// </summary>
    public class ClientOperationsManager : IOperationsManager
    {
        const float RESPONSE_TIMEOUT = 10f;

        private Peer m_peer;
        private int m_lastSubscription = 0;
        private Dictionary<int, ActiveOperationData> m_active = new Dictionary<int, ActiveOperationData>();
        private Dictionary<int, float> m_sendTime = new Dictionary<int, float>();
        private Dictionary<EType, IOperation> m_arOperations = new Dictionary<EType, IOperation>();

        public ClientOperationsManager(Peer peer)
        {
            m_peer = peer;
        }

        /// <summary>
        /// False when the peer could not send; then the callback is never called.
        /// </summary>
        public bool Send(EType eType, IOperationHandler handler, Action<IOperationHandler, EOpRet> finishCallback, bool bReliable = false)
        {
            int id = ++m_lastSubscription;
            Dictionary<byte, object> data = handler.GetRequest().To();
            data[(byte)ParameterCode.Subscription] = id;

            m_active[id] = new ActiveOperationData() { m_handler = handler, m_finishCallback = finishCallback };
            m_sendTime[id] = Time.time;
            if (m_peer.OpCustom((byte)eType, data, bReliable))
                return true;

            m_active.Remove(id);
            m_sendTime.Remove(id);
            return false;
        }

        #region IOperationsManager Members

        public bool Register(IOperation op)
        {
            if (m_arOperations.ContainsKey(op.OpType))
                return false;
            op.OpManager = this;
            m_arOperations[op.OpType] = op;
            return true;
        }

        public bool UnRegister(EType eType)
        {
            if (!m_arOperations.ContainsKey(eType))
                return false;

            m_arOperations[eType].OpManager = null;
            m_arOperations.Remove(eType);
            return true;
        }

        /// <summary>
        /// Fails the requests whose reply is overdue.
        /// </summary>
        public void Update()
        {
            foreach (var id in m_sendTime.Where(t => Time.time - t.Value > RESPONSE_TIMEOUT).Select(t => t.Key).ToList())
                Finish(id, null, ReturnCode.OnNoResponce);
        }

        public Dictionary<byte, object> OnOperationRequested(EType eType, Dictionary<byte, object> data, out ReturnCode returnCode)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// False for a reply that matches no waiting request.
        /// </summary>
        public bool OnOperationResponsed(EType eType, Dictionary<byte, object> data, ReturnCode returnCode)
        {
            object id;
            if (data == null || !data.TryGetValue((byte)ParameterCode.Subscription, out id) || !m_active.ContainsKey((int)id))
                return false;

            Finish((int)id, data, returnCode);
            return true;
        }

        #endregion IOperationsManager

        private void Finish(int id, Dictionary<byte, object> data, ReturnCode returnCode)
        {
            ActiveOperationData op = m_active[id];
            m_active.Remove(id);
            m_sendTime.Remove(id);

            using (op.m_handler)
            {
                EOpRet ret = EOpRet.FAULED;
                if (returnCode == ReturnCode.Ok)
                    ret = op.m_handler.Start(data);
                else
                    op.m_handler.OnFauled(returnCode);

                if (op.m_finishCallback != null)
                    op.m_finishCallback(op.m_handler, ret);
            }
        }
    }
}
