/*
 * Asks for the current boxes state: the request carries nothing, the response an RcBoxesState.
 */
namespace MMO.Common.Operations
{
    public class Cl2Rc_GetBoxesState : BaseOperation
    {
        public override EType OpType { get { return EType.Cl2Rc_GetBoxesState; } }

        public class Request : OperationData
        {
        }

        public class Response : OperationData
        {
            public RcBoxesState m_state;
        }
    }
}
