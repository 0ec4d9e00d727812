/*
 * Scene object that marks where players spawn and carries only a synced team id.
 */
using MMO.Common.Mathv;
using MMO.Common;
using MMO.Common.World.SceneObjectTypes;

namespace MMO.Client.Unity.World.Objects
{
    public class PlayerSpawnPoint : SceneObjectWrapper
    {
        [SynchProperty]
        // Для командных игр
        public int teamId;
    }
}
