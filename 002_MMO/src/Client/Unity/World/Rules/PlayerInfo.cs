/*
 * Plain row of one player's end-of-game stats, filled by EnergyGrab and TeamDeathmatch in
 * OnGameEnd. AvatarId is the in-game item id, Name is taken from the item's name property, Team
 * comes from the item, and the counts come from the server result.
 */
using MMO.Common.World.Rules;
using MMO.Common.World;
using MMO.Common.Mathv;
using MMO.Common;

using MMO.Client.Unity.World.Objects;

namespace MMO.Client.Unity.World.Rules
{
    public class PlayerInfo
    {
        /// <summary>
        /// Id в игре.
        /// </summary>
        public int AvatarId
        {
            get;
            set;
        }
        public string Name
        {
            get;
            set;
        }

        public int Kills
        {
            get;
            set;
        }
        public int Deads
        {
            get;
            set;
        }

        public int Golds
        {
            get;
            set;
        }

        public int Team
        {
            get;
            set;
        }

        public int Xp
        {
            get;
            set;
        }
    }
}
