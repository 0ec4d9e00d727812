/*
 * Provides the hooks the match modes build on. Subclasses override Init, OnUpdate and the event
 * handlers, while this class holds the local player, forwards damage and team changes to the
 * battle UI and minimap, and builds the end-of-match panel. Events arrive through OnGameRulerEvent
 * as an id plus a Hashtable of values, which subclasses read with TryReadValue. LocalPlayer stays
 * null until OnCreatePlayer runs, so handlers that depend on it have to check it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Core;
using LevelObjects;
using MMO.Client.Unity;
using MMO.Client.Unity.Items;
using MMO.Common;
using MMO.Common.NetData;
using MMO.Client.Unity.World.Rules;
using UI.Battle;
using UI.MiniMap;
using UnityEngine;

namespace Rules
{
    /// <summary>
    /// Правила игры. 
    /// Base class for a match mode. It registers itself in Game.Instance.Rules on Start and
    /// turns on the objects in the activation list after Init.
    /// </summary>
    public class GameRules : MonoBehaviour
    {
        public UI.MiniMap.View m_miniMap;
        public BattleUi m_canvas;
        public RectTransform m_lablesRoot;
        public Map m_map;

        public Transform[] m_activationList;
        public Transform m_finalViewPos;
        public System.Action onChangeLocalPlayerTeam;

        //map
        public Map Map { get { return m_map; } }

        public View MiniMap { get { return m_miniMap; } }

        public virtual bool HaveEnamyTeam
        {
            get { return false; }
        }


        public Player LocalPlayer { get; private set; }

        private void Start()
        {
            Game.Instance.Rules = this;

            Init();

            foreach (var item in m_activationList)
            {
                item.gameObject.SetActive(true);
            }

        }

        /// <summary>
        /// Clears the global reference only if it still points here, so a newer rules object
        /// registered in the meantime is kept.
        /// </summary>
        private void OnDestroy()
        {
            if (Game.Instance.Rules == this)
            {
                Game.Instance.Rules = null;
            }
        }

        private void Update()
        {
            OnUpdate();
        }

        protected virtual void Init()
        {

        }

        protected virtual void OnUpdate()
        {

        }

        public virtual void OnGameEnd(int iWinnerTeam, List<PlayerInfo> arPlayersInfo)
        {
            // The panel is parented to m_finalViewPos without keeping its world position, and then
            // its world pose is set to match that anchor.
            FinalPos pnl = GameObject.Instantiate(Factory.Instance.m_finalPosPref, m_finalViewPos, false);
            pnl.transform.position = m_finalViewPos.position;
            pnl.transform.rotation = m_finalViewPos.rotation;

            pnl.SetTeamMove(Game.Instance.Rules.HaveEnamyTeam);

            int iLocalId = Game.Instance.NetGame.Avatar.Id;

            // Orders players by kills, most first; AI-controlled avatars that can be found as
            // items are left off the panel.
            foreach (var info in arPlayersInfo.OrderBy(k=>1000000 - k.Kills))
            {
                Item item = null;
                if (Game.Instance.NetGame.TryGetItem(EItemType.Avatar, info.AvatarId, out item))
                {
                    if (item != null)
                    {
                        if (item.IsAiUser)
                            continue;
                    }
                }

                // In modes without an enemy team, every listed player is shown as a winner.
                if (iWinnerTeam == info.Team || !Game.Instance.Rules.HaveEnamyTeam)
                {
                    pnl.Add(info.AvatarId, true);
                }
                else
                {
                    pnl.Add(info.AvatarId, false);
                }
            }
        }



        public virtual void OnCreatePlayer(Player pl)
        {
            LocalPlayer = pl;
            m_canvas.OnCreatePlayer(pl);
        }

        public virtual void OnGameRulerEvent(int iEventId, Hashtable param)
        {
            if (iEventId == 1 && param.ContainsKey("timer"))
            {
                int? timer = param["timer"] as int?;
                if (timer != null)
                {
                    m_canvas.SetRoundTimer(timer.Value);
                }
            }
        }

        public void OnPlayerDamageInfo(Item caster, Sv2Cl_DamageInfo data)
        {
            m_canvas.OnPlayerDamageInfo(caster, data);
        }

        /// <summary>
        /// Fires onChangeLocalPlayerTeam whatever player is passed, and recolours the minimap for
        /// the new team if a minimap is assigned.
        /// </summary>
        public virtual void OnCangePlayerTeam(Player pl, int iNewTeam)
        {
            if (onChangeLocalPlayerTeam != null)
                onChangeLocalPlayerTeam();

            if (MiniMap)
                MiniMap.SetTeam(iNewTeam);
        }

        /// <summary>
        /// Copies the value only when the key exists and holds a boxed int; otherwise value is left
        /// as it was and false is returned. A boxed long, for example, fails the int? cast.
        /// </summary>
        protected bool TryReadValue(string name, Hashtable table, ref int value)
        {
            if (!table.ContainsKey(name))
                return false;

            int? _value = table[name] as int?;
            if (_value == null)
                return false;

            value = _value.Value;
            return true;
        }

    }

}
