/*
 * Each time event 4 arrives and a local player exists, ranks the local player among all avatars in
 * a mode without an enemy team. The result is stored in the static LocalPlayerRank for other code
 * to read.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Core;
using MMO.Client.Unity;
using MMO.Client.Unity.World;
using UnityEngine;

namespace Rules
{
    /// <summary>
    /// Игровые правила "Стандартный дезматч"
    /// </summary>
    public class Deathmatch : GameRules
    {
        /// <summary>
        /// Static, so the value outlives the rules object; Init resets it to 0, and it stays 0
        /// until a rank is found.
        /// </summary>
        public static int LocalPlayerRank { get; private set; }

        public override bool HaveEnamyTeam
        {
            get { return false; }
        }

        protected override void Init()
        {
            LocalPlayerRank = 0;

        }

        private class AwatarRankInfo
        {
            public int id;
            public int rank;
        }

        protected override void OnUpdate()
        {

        }

        public override void OnGameRulerEvent(int iEventId, Hashtable param)
        {
            if (iEventId == 4 && LocalPlayer!=null)
            {
                List<AwatarRankInfo> info = new List<AwatarRankInfo>();

                Dictionary<int, Item> content = Game.Instance.NetGame.Items[MMO.Common.EItemType.Avatar];

                foreach (var item in content)
                {
                    var avatar = item.Value as MMO.Client.Unity.Items.AvatarItem;
                    if (avatar == null)
                    {
                        continue;
                    }

                    // Kills dominate, and deaths only separate players with equal kills: 3 kills
                    // and 2 deaths give 298, which beats 2 kills and 0 deaths at 200.
                    int rank = avatar.KillsStats * 100 - avatar.DeathStats;
                    info.Add(new AwatarRankInfo() {id = avatar.Id,rank = rank});
                }

                int iRank = 1;
                // Sorting by 1000000 minus rank puts the highest rank first; OrderBy is stable, so
                // equal ranks keep the dictionary's enumeration order.
                foreach (var item in info.OrderBy(el=>1000000-el.rank))
                {
                    if (item.id == LocalPlayer.Item.Id)
                    {
                        LocalPlayerRank = iRank;
                        break;
                    }
                    ++iRank;
                }
            }

            base.OnGameRulerEvent(iEventId, param);
        }
    }
}
