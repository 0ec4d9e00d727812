using System.Collections.Generic;

namespace MMO.Client.Unity.LocalGame
{
    /// <summary>
    /// Operation info
    /// </summary>
    public struct LocalOperationData
    {
        /// <summary>
        /// Operation code
        /// </summary>
        public byte m_customOpCode;

        /// <summary>
        /// Parameters
        /// </summary>
        public Dictionary<byte, object> m_customOpParameters;
    }
}
