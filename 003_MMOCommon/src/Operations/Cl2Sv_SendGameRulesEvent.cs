/*
 * Operation sending an event id with string key-value parameters and receiving a success flag;
 * OpType returns its EType tag.
 */
using MMO.Common;
using System.Collections.Generic;
using MMO.Common.NetData;

namespace MMO.Common.Operations
{
    public class Cl2Sv_SendGameRulesEvent : BaseOperation
    {
        public override EType OpType { get { return EType.Cl2Sv_SendGameRulesEvent; } }


        public class Request : OperationData
        {
            public int m_eventId;
            /// <summary>
            /// This stays null unless the sender assigns a dictionary.
            /// </summary>
            public Dictionary<string, string> m_params;
        }

        public class Response : OperationData
        {
            public bool m_success;
        }
    }
}
