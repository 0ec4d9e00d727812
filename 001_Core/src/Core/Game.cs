using System;
using System.Collections;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using LevelObjects;
using MMO.Client.Unity;
using MMO.Client.Unity.LocalGame;
using MMO.Client.Unity.World.Objects;
using MMO.Client.Unity.World.Rules;
using MMO.Common;
using MMO.Common.NetData;
using Reseption;
using Rules;
using UnityEngine;

namespace Core
{
    /// <summary>
    /// The battle: listener of the game client. When the battle world has loaded it connects to
    /// the local game server with the account of the reception and
    /// enters the world; then it builds a view for each item and passes the rule events to the
    /// world's GameRules and to the HUD through its events.
    /// </summary>
    public class Game : IGameListener
    {
        private static Game s_game;

        public static Game Instance
        {
            get
            {
                if (s_game == null)
                    s_game = new Game();
                return s_game;
            }
        }

        public event Action<int, List<PlayerInfo>> OnGameEndResult;
        public event Action OnLocalPlayerDeath;
        public event Action<Item> OnConnectPlayer;
        public event Action<string, object> onGameRulesPropertyChanged;
        public event Action<bool> OnConnectingResult;

        private Action<Item> m_waitPlayerConnected;
        private Peer m_peer;

        public GameRules Rules { get; set; }

        public bool IsEnd { get; private set; }

        public NetGame NetGame { get; private set; }

        public bool IsDebugLogEnabled { get { return true; } }

        /// <summary>
        /// Called by the world's EnterToWorldListener.
        /// </summary>
        public void OnLoadingWorldComplite()
        {
            IsEnd = false;
            NetGame = new NetGame(this, Factory.Instance, RcClient.Settings);
            m_peer = new PeerLocalServer(NetGame, ConnectionProtocol.Udp, false);
            NetGame.Init(m_peer, RcClient.Instance.Rc.AccountId, RcClient.Instance.Rc.Token);
        }

        /// <summary>
        /// Leaving the battle: the connection is closed and the pooled objects of the battle go.
        /// </summary>
        public void EndGame()
        {
            IsEnd = true;
            m_peer.Disconnect();
            Factory.Instance.Cleanup();
        }

        /// <summary>
        /// The callback runs at once when the local player is already there, else when it comes.
        /// </summary>
        public void WaitPlayerConnected(Action<Item> callback)
        {
            if (NetGame != null && NetGame.Avatar != null)
                callback(NetGame.Avatar);
            else
                m_waitPlayerConnected += callback;
        }

        /// <summary>
        /// There are no string tables: a name is shown as the server sends it.
        /// </summary>
        public string LocalizeString(string str)
        {
            return str;
        }

        public void OnDeathLocalPlayer()
        {
            if (OnLocalPlayerDeath != null)
                OnLocalPlayerDeath();
        }

        #region IGameListener

        public void LogDebug(NetGame game, string message)
        {
            Debug.Log(message);
        }

        public void LogError(NetGame game, string message)
        {
            Debug.LogError(message);
        }

        public void OnConnect(NetGame game)
        {
            Debug.Log("Connected to the game server.");
            if (OnConnectingResult != null)
                OnConnectingResult(true);
        }

        public void OnDisconnect(NetGame game, StatusCode returnCode)
        {
            Debug.Log("Disconnect from the game server. Code:" + returnCode);
            if (OnConnectingResult != null)
                OnConnectingResult(false);
        }

        public void OnSpawnLocalPlayer(NetGame game, Item item, string strPrefabName, Vector3 pos)
        {
            Debug.Log("Spawn local player " + item.Id + " at " + pos);
            CreateView(strPrefabName, item, pos);

            var waiting = m_waitPlayerConnected;
            m_waitPlayerConnected = null;
            if (waiting != null)
                waiting(item);
        }

        /// <summary>
        /// A bullet has no view of its own: the weapon of its caster fires it. The own avatar's
        /// view is the Player.
        /// </summary>
        public void OnItemAdded(NetGame game, Item item)
        {
            if (IsDebugLogEnabled)
                LogDebug(game, "Item added: " + item.Type + " " + item.Id);

            switch (item.Type)
            {
                case EItemType.Avatar:
                    if (!item.IsMine)
                        CreateView("ForeignPlayer", item, item.Position);
                    break;
                case EItemType.Weapon:
                    CreateView(Factory.Instance.m_weaponInLevelView.transform, item);
                    break;
                case EItemType.EnergyObject:
                    CreateView(Factory.Instance.m_energyObjectView, item);
                    break;
                case EItemType.Bullet:
                    var bullet = (MMO.Client.Unity.Items.Bullet)item;
                    var caster = bullet.Caster == null ? null : bullet.Caster.UserData as ItemUserData;
                    if (caster != null && caster.m_unityObject != null)
                        caster.m_unityObject.GetComponent<ItemView>().OnCastBullet(bullet);
                    break;
            }
        }

        public void OnSceneObjectAdded(SceneObjectWrapper so)
        {
            if (IsDebugLogEnabled)
                Debug.Log("Scene object added: " + so.name);
        }

        /// <summary>
        /// The view lets go of its item when it is destroyed (ItemView.OnEnd).
        /// </summary>
        public void OnItemRemoved(NetGame game, Item item)
        {
            var data = item.UserData as ItemUserData;
            if (data != null && data.m_unityObject != null)
                UnityEngine.Object.Destroy(data.m_unityObject.gameObject);
        }

        public void ShowKillInfo(NetGame game, string killer, string target, int weaponId)
        {
            Debug.Log(killer + " killed " + target + " (weapon " + weaponId + ")");
        }

        public void OnGameEnd(int iWinnerTeam, List<PlayerInfo> arPlayersInfo)
        {
            IsEnd = true;
            if (Rules != null)
                Rules.OnGameEnd(iWinnerTeam, arPlayersInfo);
            if (OnGameEndResult != null)
                OnGameEndResult(iWinnerTeam, arPlayersInfo);
        }

        public void OnGameRulerEvent(NetGame game, int iEvent, Hashtable param)
        {
            if (Rules != null)
                Rules.OnGameRulerEvent(iEvent, param);
        }

        public void OnGameRulesPropertyChanged(NetGame game, string name, object value)
        {
            if (onGameRulesPropertyChanged != null)
                onGameRulesPropertyChanged(name, value);
        }

        public void OnPlayerDamageInfo(Item caster, Sv2Cl_DamageInfo data)
        {
            if (Rules != null)
                Rules.OnPlayerDamageInfo(caster, data);
        }

        #endregion IGameListener

        /// <summary>
        /// An avatar view is made by name through the Factory (under the rules object); the
        /// listeners learn that the player is there.
        /// </summary>
        private void CreateView(string strPrefabName, Item item, Vector3 pos)
        {
            Transform tr = Factory.Instance.InstanceObject(strPrefabName, pos);
            tr.GetComponent<ItemView>().AttachItem(item);

            if (OnConnectPlayer != null)
                OnConnectPlayer(item);
        }

        private void CreateView(Transform prefab, Item item)
        {
            Transform tr = UnityEngine.Object.Instantiate(prefab, item.Position, Quaternion.identity);
            tr.GetComponent<ItemView>().AttachItem(item);
        }
    }
}
