using MMO.Client.Unity.World;
using MMO.Client.Unity.World.Objects;
using MMO.Common;
using MMO.Common.NetData;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MMO.Client.Unity
{
    // виртуальный класс-посредник для запуска методов игры из синглетона(методы будут переопределены в MonoBehaviour)
    public interface IGameListener
    {
        /// <summary>
        /// Lets callers check whether debug output is wanted before calling LogDebug.
        /// </summary>
        bool IsDebugLogEnabled
        {
            get;
        }

        void LogDebug(NetGame game, String message);
        void LogError(NetGame game, String message);
        void OnConnect(NetGame game);
        /// <summary>
        /// strPrefabName and pos give the prefab and spawn position to use for the local player's
        /// item.
        /// </summary>
        void OnSpawnLocalPlayer(NetGame game, Item item, String strPrefabName, Vector3 pos);
        // когда подключение будет разорвано
        void OnDisconnect(NetGame game, ExitGames.Client.Photon.StatusCode returnCode);
        // добавилась новый item на карту
        void OnItemAdded(NetGame game, Item item);
        // добавилась новая статическая сцена на карту
        void OnSceneObjectAdded(SceneObjectWrapper so);
        // удаление предмета
        void OnItemRemoved(NetGame game, Item item);
        // информация об убийстве
        void ShowKillInfo(NetGame game, String killer, String target, int weaponId);
        // событие завершения матча
        void OnGameEnd(int iWinnerTeam, List<World.Rules.PlayerInfo> arPlayersInfo);
        // сообщение от правил игры
        void OnGameRulerEvent(NetGame game, int iEvent, System.Collections.Hashtable param);
        // изменение свойства игры
        void OnGameRulesPropertyChanged(NetGame game, string name, object value);
        /// <summary>
        /// caster is the item the damage described by data is attributed to.
        /// </summary>
        void OnPlayerDamageInfo(Item caster, Sv2Cl_DamageInfo data);
    }
}
