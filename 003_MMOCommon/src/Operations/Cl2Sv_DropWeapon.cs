namespace MMO.Common.Operations
{
    /// <summary>
    /// The sender's avatar drops the weapon in a slot.
    /// </summary>
    public class Cl2Sv_DropWeapon : BaseOperation
    {
        public override EType OpType { get { return EType.Cl2Sv_DropWeapon; } }

        public class Request : OperationData
        {
            public int m_weaponId;
            public int m_slot;
        }

        public class Response : OperationData
        {
        }
    }
}
