/*
 * Operation sending a one-byte new state and a game token string; the response carries no fields.
 */
namespace MMO.Common.Operations
{
    public class Sv2Rc_BalansingStateChange : BaseOperation
    {
        public override EType OpType { get { return EType.Sv2Rc_BalansingStateChange; } }

        public class Request : OperationData
        {
            public byte m_newState;
            public string m_gameToken;
        }

        public class Response : OperationData
        {
        }
    }
}
