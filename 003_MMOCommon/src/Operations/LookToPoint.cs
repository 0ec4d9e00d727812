/*
 * Operation sending an item id, a one-byte item type and a target point as three floats; its
 * response carries no fields.
 */
namespace MMO.Common.Operations
{
    public class LookToPoint : BaseOperation
    {
        public override EType OpType { get { return EType.LookToPoint; } }

        public class Request : OperationData
        {
            public int m_itemId;
            public byte m_itemType;
            public float m_fTargetPosX;
            public float m_fTargetPosY;
            public float m_fTargetPosZ;
        }

        public class Response : OperationData
        {
        }
    }
}
