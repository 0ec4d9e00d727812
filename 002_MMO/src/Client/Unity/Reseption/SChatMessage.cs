/*
 * Plain value holder for one chat message in the client library, carrying sender identity and rank
 * details with the channel, text and message type; its time is kept as a string rather than a time
 * value.
 */
using MMO.Common;

namespace MMO.Client.Unity.Reseption
{
    /// <summary>
    /// Chat message variant for client library
    /// </summary>
    public struct SChatMessage
    {
        public int m_iAccId;
        public int m_iChannelId;
        public string m_strName;
        public string m_strMessage;
        public string m_strTime;
        public int m_iMessageId;
        public int m_iAccountType;
        public MMO.Common.Operations.EChatMessageType m_eType;
        public bool m_isVip;
        public int m_accLevel;
    }
}
