/*
 * Keeps at most one IOperation per EType and runs each request through it. The handler it creates
 * is started on the request parameters, and its response is converted back to a parameter
 * dictionary. Every reply, including the error ones, carries the request's Subscription entry so
 * the caller can pair it with its request. The return code is overwritten step by step, so its
 * final value shows how far processing got.
 */
using System;
using System.Collections.Generic;
using MMO.Common;
using MMO.Common.Operations;

namespace MMO.Client.Unity.LocalGame
{
    public class OperationsManager : IOperationsManager
    {
        private Dictionary<EType, IOperation> m_arOperations = new Dictionary<EType, IOperation>();

        #region IOperationsManager Members

        public bool Register(IOperation op)
        {
            // A second operation of the same type is refused rather than replacing the first. On
            // success the operation gets a back reference to this manager, which UnRegister clears
            // again.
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

        public Dictionary<byte, object> OnOperationRequested(EType eType, Dictionary<byte, object> data, out ReturnCode returnCode)
        {
            // An unknown type leaves InternalSvError, and a FAULED start leaves OperationFauled.
            // Reaching the response leaves Ok, even when that response is null.
            returnCode = ReturnCode.InternalSvError;

            if (!m_arOperations.ContainsKey(eType))
                return GetInvalidOperation(false, data);

            IOperation op = m_arOperations[eType];

            // The using block disposes the handler once the reply is built or an exception leaves
            // the block.
            using (IOperationHandler handler = op.CreateHandler())
            {
                var ret = handler.Start(data);

                returnCode = ReturnCode.OperationFauled;

                if (ret == EOpRet.FAULED)
                    return GetInvalidOperation(true, data);

                returnCode = ReturnCode.Ok;
                OperationData opData = handler.GetResponse();
                if (opData == null)
                    return null;
                
                Dictionary<byte, object> result = opData.To();
                // The request must hold a Subscription key; without it KeyNotFoundException is
                // thrown, here and in GetInvalidOperation.
                result[(byte)ParameterCode.Subscription] = data[(byte)ParameterCode.Subscription];
                return result;
            }
        }

        public bool OnOperationResponsed(EType eType, Dictionary<byte, object> data, ReturnCode returnCode)
        {
            throw new NotSupportedException();
        }

        #endregion IOperationsManager

        #region help methods

        private Dictionary<byte, object> GetInvalidOperation(bool bIsFauled, Dictionary<byte, object> reqData)
        {
            var resp = new Dictionary<byte, object>();
            resp[(byte)ParameterCode.Subscription] = reqData[(byte)ParameterCode.Subscription];
            
            return resp;
        }

        public void Update()
        {
            
        }

        #endregion help methods
    }
}
