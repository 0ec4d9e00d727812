/*
 * Operation sending a Vec3 position with a float time step; the response carries no fields.
 */
using MMO.Common.Mathv;

namespace MMO.Common.Operations
{
    public class Move : BaseOperation
    {
        public override EType OpType { get { return EType.Move; } }

        public class Request : OperationData
        {
            public Vec3 m_pos;
            public float m_dt;
        }

        public class Response : OperationData
        {
        }
    }
}
