namespace MMO.Common.Operations
{
    /// <summary>
    /// New EWeaponState of the weapon in a slot of the sender's avatar, with its attack power.
    /// </summary>
    public class Cl2Sv_ChangeWeaponState : BaseOperation
    {
        public override EType OpType { get { return EType.Cl2Sv_ChangeWeaponState; } }

        public class Request : OperationData
        {
            public byte m_slot;
            public byte m_state;
            public float m_power;
        }

        public class Response : OperationData
        {
        }
    }
}
