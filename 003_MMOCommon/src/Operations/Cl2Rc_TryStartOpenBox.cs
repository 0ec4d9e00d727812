namespace MMO.Common.Operations
{
    /// <summary>
    /// Start opening the box in a slot; the response carries the new boxes state.
    /// </summary>
    public class Cl2Rc_TryStartOpenBox : BaseOperation
    {
        public override EType OpType { get { return EType.Cl2Rc_TryStartOpenBox; } }

        public class Request : OperationData
        {
            public int m_slotId;
        }

        public class Response : OperationData
        {
            public bool m_bSuccess;
            public RcBoxesState m_state;
        }
    }
}
