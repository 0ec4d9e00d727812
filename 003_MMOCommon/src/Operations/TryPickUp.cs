/*
 * Operation naming an acting item and a target item, each by an int id and a one-byte type, and
 * returning a success flag.
 */
namespace MMO.Common.Operations
{
    public class TryPickUp : BaseOperation
    {
        public override EType OpType { get { return EType.TryPickUp; } }

        public class Request : OperationData
        {
            public int m_itemId;
            public byte m_itemType;

            public int m_pickUpItemId;
            public byte m_pickUpItemType;
        }

        public class Response : OperationData
        {
            public bool m_bSuccess;
        }
    }
}
