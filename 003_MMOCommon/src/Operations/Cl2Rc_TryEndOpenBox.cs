namespace MMO.Common.Operations
{
    /// <summary>
    /// Open the box in a slot now, paying with money or with gold.
    /// </summary>
    public class Cl2Rc_TryEndOpenBox : BaseOperation
    {
        public override EType OpType { get { return EType.Cl2Rc_TryEndOpenBox; } }

        public class Request : OperationData
        {
            public int m_slotId;
            public bool m_useMoney;
        }

        public class Response : OperationData
        {
            public bool m_bSuccess;
            public RcBoxesState m_state;
        }
    }
}
