namespace MMO.Common.Operations
{
    /// <summary>
    /// Money for gold: m_iGolds names the pack. With m_iGolds 0 the purchase token pays instead.
    /// </summary>
    public class Cl2Sv_BuyGolds : BaseOperation
    {
        public override EType OpType { get { return EType.Cl2Sv_BuyGolds; } }

        public class Request : OperationData
        {
            public int m_iGolds;
            public string m_strToken;
        }

        public class Response : OperationData
        {
            public bool m_bSuccess;
            public int m_iGolds;
            public int m_iMoney;
        }
    }
}
