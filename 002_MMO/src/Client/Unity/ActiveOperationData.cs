using MMO.Common;
using System;

namespace MMO.Client.Unity
{
    /// <summary>
    /// Running operation and its finish callback
    /// </summary>
    public struct ActiveOperationData
    {
        /// <summary>
        /// Pairs a running operation handler with the callback that receives its result code.
        /// </summary>
        public IOperationHandler m_handler;
        public Action<IOperationHandler, EOpRet> m_finishCallback;
    }
}
