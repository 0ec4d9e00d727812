/*
 * Scene object that describes a stationary cannon through synced fields only: team, radius, weapon
 * and vehicle ids, and the offsets from which its bullets are released.
 */
using UnityEngine;

using MMO.Common.Mathv;
using MMO.Common.World.SceneObjectTypes;

using MMO.Client.Unity.Weapon;

namespace MMO.Client.Unity.World.Objects
{
    public class StaticCannon : SceneObjectWrapper
    {
        [SynchProperty]
        public int teamId;
        [SynchProperty]
        public float radius;
        [SynchProperty]
        public int weaponId;
        [SynchProperty]
        public int vehicleId;

        // Сдвиг с какого места выпускать пули.
        [SynchProperty]
        public float bulletSpawnOffsetX;
        
        // Если 0 - выпускать из центра турели.
        [SynchProperty]
        public float bulletSpawnOffsetY;
    }
}
