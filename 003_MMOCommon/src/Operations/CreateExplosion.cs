using MMO.Common.Mathv;

namespace MMO.Common.Operations
{
    /// <summary>
    /// A bullet of the item explodes at a point; -1 for no target item or no weapon.
    /// </summary>
    public class CreateExplosion : BaseOperation
    {
        public override EType OpType { get { return EType.CreateExplosion; } }

        public class Request : OperationData
        {
            public int m_itemId;
            public Vec3 m_pos;
            public int m_bulletId;
            public int m_targetItemId;
            public int m_weaponId;
        }

        public class Response : OperationData
        {
        }
    }
}
