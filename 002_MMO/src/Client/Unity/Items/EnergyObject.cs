/*
 * Replicated energy item whose spawn position is copied from the forward vector of its replication
 * snapshot; everything else comes from ForeignItem, created with no equipment.
 */
using MMO.Common;
using MMO.Common.NetData;
using MMO.Common.World.Rules;
using UnityEngine;

namespace MMO.Client.Unity.Items
{
    /// <summary>
    /// Energy info, etc
    /// </summary>
    public class EnergyObject : ForeignItem
    {
        // spawn position
        public Vector3 SpawnPos
        {
            get;
            private set;
        }

        public EnergyObject(int id, EItemType type, NetGame game, int avatarItemId, ItemReplicationSnapshot replication)
            :base(id, type, game, avatarItemId, replication, null)
        {
            this.SpawnPos = new Vector3(replication.m_forward.x, replication.m_forward.y, replication.m_forward.z);
        }
    }
}
