/*
 * Connects to the game server and turns what the server sends into Items and listener calls. The
 * constructor fills Items with one empty dictionary per EItemType. Init then stores the account
 * and token and starts the connection. When the status changes to Connect, the client sends the
 * EnterToWorld request, and its reply creates Avatar. OnEvent decodes each server event by its
 * code and hands it to a method that looks up the item by type and id and applies the change.
 * Events about items that are not known are dropped. Replies to requests go to the peer's
 * OpManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using MMO.Client.Unity.GameStates;
using MMO.Client.Unity.Items;
using MMO.Client.Unity.World;
using MMO.Client.Unity.World.Objects;
using MMO.Common;
using MMO.Common.Mathv;
using MMO.Common.NetData;
using MMO.Common.Operations;
using UnityEngine;

namespace MMO.Client.Unity
{
    /// <summary>
    /// Game server client. The host makes it with its listener, gives it a peer whose listener it is
    /// (Init connects, with the account that the reception logged in) and calls Update every frame.
    /// Once connected it enters the world named in the settings; from then on the server events
    /// become Items and listener calls.
    /// </summary>
    public class NetGame : IPhotonPeerListener
    {
        /// <summary>
        /// Prefab that the listener builds for the own avatar.
        /// </summary>
        public const string LocalPlayerPrefab = "Player";

        /// <summary>
        /// Each constructor call overwrites this, so it names the last NetGame built.
        /// </summary>
        public static NetGame Instance
        {
            get;
            private set;
        }

        /// <summary>
        /// Null until Init. Update and RequestOperation return early while it is null, but PingTime
        /// and OnOperationResponse read it directly.
        /// </summary>
        private Peer m_peer;
        private NetSettings m_settings;
        /// <summary>
        /// The account id and token from Init are kept until the connection succeeds, because only
        /// then does EnterToWorld send them.
        /// </summary>
        private int m_iAccountId;
        private string m_strToken;

        public IGameListener GameListener
        {
            get;
            private set;
        }

        public IPoolObjectsFactory PoolObjectsFactory
        {
            get;
            private set;
        }

        public GameState State
        {
            get;
            private set;
        }

        /// <summary>
        /// Own avatar; null until the world is entered.
        /// </summary>
        public MyItem Avatar
        {
            get;
            private set;
        }

        /// <summary>
        /// Keyed by type and then by id. Lookups always pass both, so an id only has to be unique
        /// within its type.
        /// </summary>
        public Dictionary<EItemType, Dictionary<int, Item>> Items
        {
            get;
            private set;
        }

        public GameScene Scene
        {
            get;
            private set;
        }

        public int PingTime
        {
            get { return m_peer.RoundTripTime; }
        }

        /// <summary>
        /// Address of the last server connected to.
        /// </summary>
        public string LastServer
        {
            get;
            private set;
        }

        /// <summary>
        /// Move requests sent since the last reply to one.
        /// </summary>
        public int LostMoveFrame
        {
            get;
            internal set;
        }

        /// <summary>
        /// Time of the last Move that the server accepted.
        /// </summary>
        public float MoveSuccessTime
        {
            get;
            internal set;
        }

        public NetGame(IGameListener listener, IPoolObjectsFactory poolObjectsFactory, NetSettings settings)
        {
            Instance = this;
            GameListener = listener;
            PoolObjectsFactory = poolObjectsFactory;
            m_settings = settings;
            State = GameState.Disconnected;
            Scene = new GameScene();

            Items = new Dictionary<EItemType, Dictionary<int, Item>>();
            // Filling every type up front lets Items[type] be indexed without a check. A type code
            // from the server that lies outside the enum would make that indexing throw
            // KeyNotFoundException.
            foreach (EItemType type in Enum.GetValues(typeof(EItemType)))
                Items[type] = new Dictionary<int, Item>();
        }

        /// <summary>
        /// Starts connecting through the peer, for the account and token that the reception gave at
        /// login; false when it could not start.
        /// </summary>
        public bool Init(Peer peer, int iAccountId, string strToken)
        {
            m_peer = peer;
            m_iAccountId = iAccountId;
            m_strToken = strToken;
            // Set before connecting, so it names the attempted server even when Connect fails.
            LastServer = m_settings.ServerAddress;
            // The state moves to WaitForConnect before Connect and goes back to Disconnected only
            // if Connect returns false.
            State = GameState.WaitForConnect;
            if (m_peer.Connect(m_settings.ServerAddress, m_settings.ApplicationName))
                return true;

            State = GameState.Disconnected;
            return false;
        }

        public void Update()
        {
            // Does nothing before Init.
            if (m_peer != null)
                m_peer.Update();
        }

        /// <summary>
        /// False when there is no peer or it could not send.
        /// </summary>
        public bool RequestOperation(EType eType, IOperationHandler handler, Action<IOperationHandler, EOpRet> finishCallback, bool bReliable = false)
        {
            if (m_peer == null)
                return false;

            return m_peer.OpManager.Send(eType, handler, finishCallback, bReliable);
        }

        public bool TryGetItem(EItemType type, int id, out Item item)
        {
            // This indexing cannot miss for a value of the enum, because the constructor filled
            // every type.
            return Items[type].TryGetValue(id, out item);
        }

        public bool TryGetItemByAccId(int accId, out Item item)
        {
            // A linear scan over the avatars in which the first match wins. AccountId reads -1
            // while it is unknown, so asking for -1 matches any avatar without an accId property.
            foreach (var it in Items[EItemType.Avatar].Values)
            {
                if (it.AccountId == accId)
                {
                    item = it;
                    return true;
                }
            }

            item = null;
            return false;
        }

        #region IPhotonPeerListener

        public void DebugReturn(DebugLevel level, string message)
        {
            // Errors are always logged. Every other level is logged only when the listener has
            // debug logging enabled.
            if (level == DebugLevel.ERROR)
                GameListener.LogError(this, message);
            else if (GameListener.IsDebugLogEnabled)
                GameListener.LogDebug(this, message);
        }

        public void OnOperationResponse(OperationResponse operationResponse)
        {
            // The codes are cast to EType and ReturnCode, and the reply parameters go to the
            // OpManager. Its result is ignored, so a reply that matches no waiting request is
            // dropped without notice.
            m_peer.OpManager.OnOperationResponsed((EType)operationResponse.OperationCode, operationResponse.Parameters, (ReturnCode)operationResponse.ReturnCode);
        }

        /// <summary>
        /// Connect enters the world; any other status is the end of the connection, reported once.
        /// </summary>
        public void OnStatusChanged(StatusCode statusCode)
        {
            if (statusCode == StatusCode.Connect)
            {
                // The state is Connected before the listener hears of it and before the world
                // request goes out.
                State = GameState.Connected;
                GameListener.OnConnect(this);
                EnterToWorld();
                return;
            }

            // Reports the end of a connection once. For example, a disconnect followed by a
            // timeout status reaches OnDisconnect only the first time. A failed connect while in
            // WaitForConnect is still reported.
            if (State == GameState.Disconnected)
                return;

            State = GameState.Disconnected;
            GameListener.OnDisconnect(this, statusCode);
        }

        public void OnEvent(EventData eventData)
        {
            // All cases share one reader, and each case reads the data type that belongs to its
            // code.
            var reader = new EventDataReader(eventData.Parameters);
            switch ((EDataType)eventData.Code)
            {
                case EDataType.ItemSubscribed: OnItemSubscribed(reader.Read<ItemSubscribed>()); break;
                case EDataType.ItemUnsubscribed: OnItemUnsubscribed(reader.Read<ItemUnsubscribed>()); break;
                case EDataType.ItemDestroyed: OnItemDestroyed(reader.Read<ItemDestroyed>()); break;
                case EDataType.ItemMoved: OnItemMoved(reader.Read<ItemMoved>()); break;
                case EDataType.ItemLookToPoint: OnItemLookToPoint(reader.Read<ItemLookToPoint>()); break;
                case EDataType.ItemChangeState: OnItemChangeState(reader.Read<ItemChangeState>()); break;
                case EDataType.ItemTeleport: OnItemTeleport(reader.Read<ItemTeleport>()); break;
                case EDataType.ItemProperties: OnItemProperties(reader.Read<ItemProperties>()); break;
                case EDataType.ItemPropertiesChanged: OnItemPropertiesChanged(reader.Read<ItemPropertiesChanged>()); break;
                case EDataType.ItemSynchPos: OnItemSynchPos(reader.Read<ItemSynchPos>()); break;
                case EDataType.ItemJump: OnItemJump(reader.Read<ItemJump>()); break;
                case EDataType.ItemChangeWeaponInSlot: OnItemChangeWeaponInSlot(reader.Read<ItemChangeWeaponInSlot>()); break;
                case EDataType.ItemWeaponChangeState: OnItemWeaponChangeState(reader.Read<ItemWeaponChangeState>()); break;
                case EDataType.Sv2Cl_WeaponChangeBulletsCount: OnWeaponChangeBulletsCount(reader.Read<Sv2Cl_WeaponChangeBulletsCount>()); break;
                case EDataType.Sv2Cl_ShowEmoji: OnShowEmoji(reader.Read<Sv2Cl_ShowEmoji>()); break;
                case EDataType.Sv2Cl_DamageInfo: OnDamageInfo(reader.Read<Sv2Cl_DamageInfo>()); break;
                case EDataType.SceneObjectEvent: OnSceneObjectEvent(reader.Read<SceneObjectEvent>()); break;
                case EDataType.SceneObjectReplication: OnSceneObjectReplication(reader.Read<SceneObjectReplication>()); break;
                // The end of the game goes to the scene's rules, not to an item.
                case EDataType.GameEnd: Scene.RulesImpl.OnGameEnd(reader.Read<GameEnd>()); break;
                default:
                    // Sent at INFO level, so DebugReturn shows it only when debug logging is
                    // enabled.
                    DebugReturn(DebugLevel.INFO, "Event not handled: " + (EDataType)eventData.Code);
                    break;
            }
        }

        #endregion IPhotonPeerListener

        #region world

        private void EnterToWorld()
        {
            var handler = new ClientOperationHandler<MMO.Common.Operations.EnterToWorld.Request, MMO.Common.Operations.EnterToWorld.Response>();
            handler.Request.m_strWorldName = m_settings.WorldName;
            handler.Request.m_iAccountId = m_iAccountId;
            handler.Request.m_strToken = m_strToken;
            // Sent reliably. The result is ignored, so if sending fails, OnEnterToWorld never
            // runs, the state stays Connected and Avatar stays null.
            RequestOperation(EType.EnterToWorld, handler, OnEnterToWorld, true);
        }

        /// <summary>
        /// The own avatar comes from the reply; the listener builds its view.
        /// </summary>
        private void OnEnterToWorld(IOperationHandler handler, EOpRet ret)
        {
            // On failure, the state stays Connected and Avatar stays null.
            if (ret != EOpRet.SUCCESS)
            {
                GameListener.LogError(this, "Enter to world failed");
                return;
            }

            // This cast holds because EnterToWorld created the handler with this Response type.
            var response = (MMO.Common.Operations.EnterToWorld.Response)handler.GetResponse();
            var pos = new Vector3(response.m_fPositionX, response.m_fPositionY, response.m_fPositionZ);

            Avatar = new MyItem(response.m_itemId, EItemType.Avatar, this, response.m_equip);
            Avatar.SetPosition(pos);
            // Storing the own avatar in Items lets events that look it up by type and id reach it,
            // such as moves and weapon changes.
            Items[EItemType.Avatar][Avatar.Id] = Avatar;
            // The state is WorldEntered before the listener builds the view.
            State = GameState.WorldEntered;

            GameListener.OnSpawnLocalPlayer(this, Avatar, LocalPlayerPrefab, pos);
            // Unity's FindObjectsOfType returns the active SceneObjectWrapper components in the
            // loaded scenes, and each one is told about the new avatar.
            foreach (var so in UnityEngine.Object.FindObjectsOfType<SceneObjectWrapper>())
                so.OnSpawnLocalPlayer(Avatar);
        }

        #endregion world

        #region events

        /// <summary>
        /// A known item comes back into view; a new one is made by its type and handed to the listener.
        /// </summary>
        private void OnItemSubscribed(ItemSubscribed data)
        {
            var type = (EItemType)data.m_itemType;
            var pos = new Vector3(data.m_positionX, data.m_positionY, data.m_positionZ);

            Item item;
            // An item that is already known keeps its state, properties and subscribers. Only its
            // position and visibility are refreshed, and OnItemAdded is not raised again. This is
            // also the path the own avatar takes, since it is already in Items.
            if (TryGetItem(type, data.m_itemId, out item))
            {
                item.SetPosition(pos);
                item.SetVisible(true);
                return;
            }

            // Avatars and any type not listed here become ForeignItem.
            switch (type)
            {
                case EItemType.Bullet:
                    item = new Bullet(data.m_itemId, type, this, data.m_avatarsItemId, data.m_replication);
                    break;
                case EItemType.Weapon:
                    item = new MMO.Client.Unity.Items.Weapon(data.m_itemId, type, this, data.m_avatarsItemId, data.m_replication);
                    break;
                case EItemType.EnergyObject:
                    item = new EnergyObject(data.m_itemId, type, this, data.m_avatarsItemId, data.m_replication);
                    break;
                default:
                    // A missing equipment map becomes an empty one.
                    item = new ForeignItem(data.m_itemId, type, this, data.m_avatarsItemId, data.m_replication, data.m_equip ?? new Dictionary<int, ItemEquipmentSlotInfo>());
                    break;
            }

            item.SetPosition(pos);
            // The initial state is set before the item is stored and handed to the listener, so
            // the listener finds it already in place.
            item.SetState((EItemStates)data.m_replication.m_state);
            Items[type][item.Id] = item;

            GameListener.OnItemAdded(this, item);
        }

        private void OnItemUnsubscribed(ItemUnsubscribed data)
        {
            Item item;
            // The hidden item stays in Items, so a later subscribe for the same id reuses it.
            if (TryGetItem((EItemType)data.m_itemType, data.m_itemId, out item))
                item.SetVisible(false);
        }

        private void OnItemDestroyed(ItemDestroyed data)
        {
            Item item;
            if (TryGetItem((EItemType)data.m_itemType, data.m_itemId, out item))
            {
                // Removal comes first, so the listener gets an item that lookups by id no longer
                // find.
                Items[item.Type].Remove(item.Id);
                GameListener.OnItemRemoved(this, item);
            }
        }

        private void OnItemMoved(ItemMoved data)
        {
            Item item;
            if (TryGetItem((EItemType)data.m_itemType, data.m_itemId, out item))
                item.OnMoved(data, ToVector3(data.m_position));
        }

        private void OnItemLookToPoint(ItemLookToPoint data)
        {
            Item item;
            if (TryGetItem((EItemType)data.m_itemType, data.m_itemId, out item))
                item.OnLookingTo(ToVector3(data.m_point));
        }

        private void OnItemChangeState(ItemChangeState data)
        {
            Item item;
            if (TryGetItem((EItemType)data.m_itemType, data.m_itemId, out item))
                item.SetState((EItemStates)data.m_state);
        }

        private void OnItemTeleport(ItemTeleport data)
        {
            Item item;
            if (TryGetItem((EItemType)data.m_itemType, data.m_itemId, out item))
                item.OnTeleported(ToVector3(data.m_position));
        }

        private void OnItemProperties(ItemProperties data)
        {
            Item item;
            // The values are copied into a new Hashtable, which the item then keeps as its whole
            // table.
            if (TryGetItem((EItemType)data.m_itemType, data.m_itemId, out item))
                item.SetProperties(new Hashtable(data.m_properties.m_values));
        }

        private void OnItemPropertiesChanged(ItemPropertiesChanged data)
        {
            Item item;
            // Only the changed values are copied. The item merges them into its existing table.
            if (TryGetItem((EItemType)data.m_itemType, data.m_itemId, out item))
                item.ChangeProperties(new Hashtable(data.m_newValues.m_values));
        }

        /// <summary>
        /// The server corrects the own avatar's position.
        /// </summary>
        private void OnItemSynchPos(ItemSynchPos data)
        {
            // The item id in the data is not used: the correction always applies to Avatar. It is
            // dropped until the world is entered.
            if (Avatar != null)
                Avatar.OnSynchPos(data);
        }

        private void OnItemJump(ItemJump data)
        {
            Item item;
            if (TryGetItem((EItemType)data.m_itemType, data.m_itemId, out item))
                item.OnJump();
        }

        private void OnItemChangeWeaponInSlot(ItemChangeWeaponInSlot data)
        {
            Item item;
            // Weapon events are looked up only among avatars. An id that is not an avatar's is
            // dropped.
            if (TryGetItem(EItemType.Avatar, data.m_itemId, out item))
                item.ChangeWeaponInSlot(data);
        }

        private void OnItemWeaponChangeState(ItemWeaponChangeState data)
        {
            Item item;
            if (TryGetItem(EItemType.Avatar, data.m_itemId, out item))
                item.ChangeWeaponState(data);
        }

        private void OnWeaponChangeBulletsCount(Sv2Cl_WeaponChangeBulletsCount data)
        {
            Item item;
            if (TryGetItem(EItemType.Avatar, data.m_itemId, out item))
                item.ChangeWeaponBullets(data);
        }

        private void OnShowEmoji(Sv2Cl_ShowEmoji data)
        {
            Item item;
            if (TryGetItem(EItemType.Avatar, data.m_itemId, out item))
                item.OnEmoji(data.m_emoji);
        }

        /// <summary>
        /// The caster is null when it is not (or no longer) known.
        /// </summary>
        private void OnDamageInfo(Sv2Cl_DamageInfo data)
        {
            Item caster;
            // The return value is ignored on purpose. When the lookup misses, TryGetValue leaves
            // caster null, and the damage info is still reported.
            TryGetItem(EItemType.Avatar, data.casterId, out caster);
            GameListener.OnPlayerDamageInfo(caster, data);
        }

        private void OnSceneObjectEvent(SceneObjectEvent data)
        {
            SceneObjectWrapper so;
            // Scene objects are found by their own id in Scene, not in Items. An unknown id is
            // dropped.
            if (Scene.TryGetObject(data.m_objectId, out so))
                so.HandleEvent(data.m_eventId, data.m_params);
        }

        private void OnSceneObjectReplication(SceneObjectReplication data)
        {
            SceneObjectWrapper so;
            if (Scene.TryGetObject(data.m_objectId, out so))
                foreach (DictionaryEntry p in data.m_properties)
                    so.SetProperty((string)p.Key, p.Value);
        }

        #endregion events

        private static Vector3 ToVector3(Vec3 v)
        {
            return new Vector3(v.x, v.y, v.z);
        }
    }
}
