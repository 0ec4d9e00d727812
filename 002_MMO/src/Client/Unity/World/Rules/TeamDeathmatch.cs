/*
 * Rules object for the team deathmatch mode, exposing a synced spawn delay and round time. Events
 * are passed to the game listener, and event 0 is also turned into a kill notice made from the
 * killer name, the target name and a weapon id. When the game ends, the server results are
 * converted into PlayerInfo rows for the players this client knows, and the rows are reported
 * together with the winning team id.
 */
using System.Collections.Generic;
using System.Collections;

using MMO.Common.NetData;
using MMO.Common.Mathv;
using MMO.Common.World;
using MMO.Common.World.Rules;
using MMO.Common;

using MMO.Client.Unity.World.Objects;

namespace MMO.Client.Unity.World.Rules
{
    public class TeamDeathmatch : SceneRules
    {
        public override EGameRules GameRules
        {
            get { return EGameRules.TEAM_DEATHMATCH; }
        }

        [MMO.Common.World.SceneObjectTypes.SynchProperty]
        public float spawnDelay;
        [MMO.Common.World.SceneObjectTypes.SynchProperty]
        public int roundTime; // Время раунда

        public override float GetSpawnDelay()
        {
            return spawnDelay;
        }

        public override void HandleEvent(int iEventId, Hashtable param)
        {
            if (iEventId == 0)
            {
                // Event 0 parameters need killer and target strings and an int wid; a missing wid
                // makes Value throw.
                NetGame.Instance.GameListener.ShowKillInfo(
                    NetGame.Instance, 
                    param["killer"] as string, 
                    param["target"] as string,
                    (param["wid"] as int?).Value
                    );
            }
            // Every event, including a kill, also reaches OnGameRulerEvent.
            NetGame.Instance.GameListener.OnGameRulerEvent(NetGame.Instance, iEventId, param);
        }

        public override void OnGameEnd(GameEnd data)
        {
            List<PlayerInfo> lsInfo = new List<PlayerInfo>();
            foreach (var res in data.m_results)
            {
                Item item;
                // A result whose account id matches no local item is dropped, so the list can be
                // shorter than m_results.
                if (NetGame.Instance.TryGetItemByAccId(res.m_accountId, out item))
                {
                    PlayerInfo info = new PlayerInfo();
                    info.AvatarId = item.Id;
                    info.Kills = res.m_kills;
                    info.Deads = res.m_death;
                    info.Golds = res.m_golds;
                    info.Xp = res.m_xp;
                    // The display name is read from the item's properties rather than from the
                    // result record.
                    info.Name = item.Property[ItemPropertiesName.Name] as string;
                    info.Team = item.Team;
                    lsInfo.Add(info);
                }
            }
            
            NetGame.Instance.GameListener.OnGameEnd(data.m_winnerTeamId, lsInfo);
        }
    }
}
