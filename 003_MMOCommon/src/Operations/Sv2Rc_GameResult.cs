/*
 * Operation sending a game token together with a GameEnd object; the response carries no fields.
 */
using MMO.Common.NetData;

namespace MMO.Common.Operations
{
    public class Sv2Rc_GameResult : BaseOperation
    {
        public override EType OpType { get { return EType.Sv2Rc_GameResult; } }


        public class Request : OperationData
        {
            public string m_gameToken;
            public GameEnd m_gameEnd;
        }

        public class Response : OperationData
        {
        }
    }
}
