/*
 * Scene object carrying only two synced values, radius and cooldown, with no behaviour of its own
 * beyond SceneObjectWrapper.
 */
using UnityEngine;
using SceneObjectTypes = MMO.Common.World.SceneObjectTypes;
using MMO.Client.Unity;
using MMO.Client.Unity.Items;
using MMO.Client.Unity.World.Objects;

namespace MMO.Server.World.Objects
{
    public class EnergyObjectsSpawner : SceneObjectWrapper
    {
        [SceneObjectTypes.SynchPropertyAttribute]
        public float radius;

        [SceneObjectTypes.SynchPropertyAttribute]
        public float cooldown;
    }
}
