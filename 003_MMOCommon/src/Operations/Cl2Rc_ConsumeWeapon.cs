/*
 * Operation whose request names a weapon id and whose response returns a success flag, a weapon id
 * and a count; OpType returns its EType tag.
 */
using MMO.Common.NetData;

namespace MMO.Common.Operations
{
    public class Cl2Rc_ConsumeWeapon : BaseOperation
    {
        public override EType OpType { get { return EType.Cl2Rc_ConsumeWeapon; } }

        public class Request : OperationData
        {
            public int m_weaponId;
        }

        public class Response : OperationData
        {
            public bool m_success;
            public int m_weaponId;
            public int m_count;
 
        }
    }
}
