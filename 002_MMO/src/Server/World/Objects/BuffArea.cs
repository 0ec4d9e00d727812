/*
 * Scene object that only declares synced data for an area effect: its team, radius, cooldown,
 * interacting object id and power; it adds no behaviour to SceneObjectWrapper.
 */
namespace MMO.Server.World.Objects
{
    using UnityEngine;
    using SceneObjectTypes = MMO.Common.World.SceneObjectTypes;
    using MMO.Client.Unity.World.Objects;

    public class BuffArea : SceneObjectWrapper
    {
        [SceneObjectTypes.SynchPropertyAttribute]
        public int teamId;

        [SceneObjectTypes.SynchPropertyAttribute]
        public float radius;

        [SceneObjectTypes.SynchPropertyAttribute]
        public float cooldown;

        [SceneObjectTypes.SynchPropertyAttribute]
        public int interactorId = 0;

        [SceneObjectTypes.SynchPropertyAttribute]
        public float power;
    }
}
