/*
 * Attack operation plus three parameter classes: a bullet spawn position and direction with a
 * target, a target with a one-byte chunk, and a spawn flag with a target list. The request holds
 * one field of each parameter type beside the item id and slot.
 */
using System;
using System.Collections.Generic;
using MMO.Common.Mathv;
using MMO.Common.NetData;

namespace MMO.Common.Operations
{
    public class AttackParams_Bullet
    {
        public Vec3 m_spawnPos;
        public Vec3 m_spawnDir;
        public int m_itemTargetId;
    }

    public class AttackParams_Ray
    {
        public int m_itemTargetId;
        public byte m_chunkId;
    }

    public class AttackParams_ClientBullet
    {
        public bool m_isSpawnBullet;
        public List<int> m_targets;
    }

    public class TryAttack : BaseOperation
    {
        public override EType OpType { get { return EType.TryAttack; } }

        public class Request : OperationData
        {
            public int m_itemId;
            public UInt16 m_iSlotId;
            public AttackParams_Bullet m_paramsBullet;
            public AttackParams_Ray m_paramsRay;
            public AttackParams_ClientBullet m_paramsClietBullet;
        }

        public class Response : OperationData
        {
            public bool m_bSuccess;
            /// <summary>
            /// Both counts are Int16, so their values stay within -32768..32767.
            /// </summary>
            public Int16 m_bulletsCount;
            public Int16 m_storateBulletsCount;
        }
    }
}
