using System;
using MMO.Common.Mathv;

namespace MMO.Common.NetData
{
    /// <summary>
    /// Type-specific state sent with ItemSubscribed: weapon of a bonus, bullet record, caster, slot,
    /// target and start direction of a bullet (spawn point of an energy object).
    /// </summary>
    [Serializable]
    public class ItemReplicationSnapshot
    {
        public byte m_state;
        public int m_weaponId;
        public int m_id;
        public int m_casterId;
        public int m_slotId;
        public int m_targetId;
        public Vec3 m_forward;
    }
}
