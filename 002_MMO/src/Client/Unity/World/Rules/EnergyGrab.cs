/*
 * Rules object for the energy-grab mode, with synced spawn delay and round time. Every event is
 * forwarded to the game listener, and event 0 is first shown as a kill notice. At game end each
 * result is matched to a loaded item by account id and turned into a PlayerInfo row, and the rows
 * are passed on with the winning team.
 */
using System.Collections.Generic;
using System.Collections;

using MMO.Common.Mathv;
using MMO.Common;
using MMO.Common.World;
using MMO.Common.World.Rules;
using MMO.Common.NetData;

using MMO.Client.Unity.World.Objects;

namespace MMO.Client.Unity.World.Rules
{
    public class EnergyGrab : SceneRules
    {
        public override EGameRules GameRules
        {
            get { return EGameRules.ENERGY_GRAB; }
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
                // Event 0 parameters must hold killer and target strings and an int wid; if wid is
                // missing, Value throws before any notice is shown.
                NetGame.Instance.GameListener.ShowKillInfo(
                    NetGame.Instance,
                    param["killer"] as string,
                    param["target"] as string,
                    (param["wid"] as int?).Value
                    );
            }
            // Reached for every event id, event 0 included, after the kill notice.
            NetGame.Instance.GameListener.OnGameRulerEvent(NetGame.Instance, iEventId, param);
        }

        public override void OnGameEnd(GameEnd data)
        {
            List<PlayerInfo> lsInfo = new List<PlayerInfo>();
            foreach (var res in data.m_results)
            {
                Item item;
                // Results whose account has no item on this client are left out, so the list can
                // be shorter than m_results.
                if (NetGame.Instance.TryGetItemByAccId(res.m_accountId, out item))
                {
                    PlayerInfo info = new PlayerInfo();
                    info.AvatarId = item.Id;
                    info.Kills = res.m_kills;
                    info.Deads = res.m_death;
                    info.Golds = res.m_golds;
                    info.Xp = res.m_xp;
                    // The name comes from the item's property table, not from the result record.
                    info.Name = item.Property[ItemPropertiesName.Name] as string;
                    info.Team = item.Team;
                    lsInfo.Add(info);
                }
            }

            NetGame.Instance.GameListener.OnGameEnd(data.m_winnerTeamId, lsInfo);
        }
    }
}
