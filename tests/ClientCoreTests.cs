/*
 * Runs the client network core against an in-process server and checks traffic in both directions.
 * RecordingPeer keeps every request the client sends, so a test can decode the latest one of a
 * given type. The test class itself is the listener for NetGame and Rc, and writes each callback
 * as a short string into m_log for assertions to compare. EnterWorld builds a fresh NetGame on a
 * RecordingPeer. Answer replays a server response carrying the Subscription of the matching
 * request. AddWeapon adds records to the shared StaticDb, and Dispose removes them again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Core;
using ExitGames.Client.Photon;
using MMO.Client.Unity;
using MMO.Client.Unity.GameStates;
using MMO.Client.Unity.Items;
using MMO.Client.Unity.LocalGame;
using MMO.Client.Unity.Reseption;
using MMO.Client.Unity.Weapon;
using MMO.Client.Unity.World.Objects;
using MMO.Client.Unity.World.Rules;
using MMO.Common;
using MMO.Common.Mathv;
using MMO.Common.NetData;
using MMO.Common.Operations;
using Reseption;
using UnityEngine;
using Xunit;
using Op = MMO.Common.Operations;

namespace Tests
{
    /// <summary>
    /// Client network core on the in-process server. The test is the listener of Rc and
    /// NetGame (Core.Game would build the whole scene's views).
    /// </summary>
    public class ClientCoreTests : GameTest, IGameListener, IRcListener, IDisposable
    {
        /// <summary>The in-process peer, recording each request the client sends.</summary>
        class RecordingPeer : PeerLocalServer
        {
            /// <summary>
            /// Each OpCustom call appends its operation code and parameters here in send order.
            /// Last and Answer search from the end, so the newest request of a type is the one they
            /// use.
            /// </summary>
            public List<KeyValuePair<EType, Dictionary<byte, object>>> Sent = new List<KeyValuePair<EType, Dictionary<byte, object>>>();

            public RecordingPeer(IPhotonPeerListener listener, bool bToRc) : base(listener, ConnectionProtocol.Udp, bToRc) { }

            /// <summary>
            /// The request is recorded before it is forwarded, so it appears in Sent even when
            /// base.OpCustom returns false.
            /// </summary>
            public override bool OpCustom(byte code, Dictionary<byte, object> data, bool reliable)
            {
                Sent.Add(new KeyValuePair<EType, Dictionary<byte, object>>((EType)code, data));
                return base.OpCustom(code, data, reliable);
            }

            /// <summary>
            /// Rebuilds a typed request from the parameters of the newest send of that type.
            /// Sent.Last throws InvalidOperationException when nothing of that type was sent, which
            /// fails the test.
            /// </summary>
            public T Last<T>(EType type) where T : OperationData, new()
            {
                var r = new T();
                r.From(Sent.Last(s => s.Key == type).Value);
                return r;
            }
        }

        /// <summary>
        /// The listener methods at the end of the class fill this list. Tests either compare it as
        /// an ordered sequence or search it with Contains, and clear it first when earlier entries
        /// would get in the way.
        /// </summary>
        readonly List<string> m_log = new List<string>();
        readonly NetSettings m_settings = new NetSettings { ApplicationName = "MMO", ServerAddress = "local", WorldName = "local" };
        List<PlayerInfo> m_endInfo;
        NetGame m_game;
        RecordingPeer m_peer;

        /// <summary>
        /// xUnit creates a new instance for each test and calls Dispose after it. This undoes the
        /// static state the tests change: RcClient.Settings, and the weapons 9002, 9005 and 9010
        /// that AddWeapon puts into StaticDb.Instance.
        /// </summary>
        public void Dispose()
        {
            RcClient.Settings = new GameSettings();
            foreach (int id in new[] { 9002, 9005, 9010 })
                StaticDb.Instance.weapon.Remove(id);
        }

        /// <summary>
        /// Init followed by a single Update is enough for NetGame_EntersWorld to find State at
        /// WorldEntered with the avatar in place. Every test that calls this relies on that avatar
        /// having id 31.
        /// </summary>
        MyItem EnterWorld()
        {
            m_game = new NetGame(this, null, m_settings);
            m_peer = new RecordingPeer(m_game, false);
            m_game.Init(m_peer, 0, "LOCAL_GAME");
            m_game.Update();
            return m_game.Avatar;
        }

        /// <summary>
        /// Copies the Subscription value from the newest request of the same type into the
        /// response, so the reply pairs with that request. A reply with an unmatched value, such as
        /// 999, is refused (see ReplyOrEvent_ForUnknownRequestOrItem_IsIgnored).
        /// </summary>
        void Answer(IPhotonPeerListener client, EType type, OperationData response)
        {
            var data = response.To();
            data[(byte)ParameterCode.Subscription] = m_peer.Sent.Last(s => s.Key == type).Value[(byte)ParameterCode.Subscription];
            client.OnOperationResponse(new OperationResponse { OperationCode = (byte)type, Parameters = data });
        }

        /// <summary>The shipped data has no ray, client-bullet or energy weapon: a copy of weapon 57.</summary>
        static int AddWeapon(int id, int type, int energy = 0)
        {
            // The record is stored under the new id and its id field is set to match. Returning
            // the id lets callers pass AddWeapon(...) straight into a BaseWeapon constructor.
            var w = StaticData.Upgrades.WeaponUpgradesInfo.WeaponRecCopy(StaticDb.Instance.weapon[57]);
            w.id.Value = id;
            w.weapon_type_id.Value = type;
            w.energy_cost.Value = energy;
            StaticDb.Instance.weapon[id] = w;
            return id;
        }

        [Fact]
        public void Rc_OnLocalReception_ConnectsAndLogsIn()
        {
            // The second argument of PeerLocalServer is true here and false in EnterWorld. With
            // true, one Update takes Rc from WAITING_FOR_CONNECT to CONNECT, calling OnConnect and
            // then OnLogining with account 0 and token LOCAL_GAME.
            var rc = new Rc(this, m_settings);
            Assert.True(rc.Init(new PeerLocalServer(rc, ConnectionProtocol.Udp, true)));
            Assert.Equal(ERcConnectState.WAITING_FOR_CONNECT, rc.ConnectState);
            rc.Update();
            Assert.Equal(ERcConnectState.CONNECT, rc.ConnectState);
            Assert.Equal(new[] { "connect", "login 0 LOCAL_GAME" }, m_log);
            Assert.Equal((0, "LOCAL_GAME"), (rc.AccountId, rc.Token));
        }

        [Fact]
        public void RcClient_OnPlainPeer_ReportsDisconnectOnce()
        {
            // No server answers at this address. The two updates must together report
            // WAITING_FOR_CONNECT and then DISCONNECT exactly once, with no repeat from the second
            // update and no token set.
            RcClient.Settings = new GameSettings { ServerAddress = "nowhere" };
            var states = new List<ERcConnectState>();
            RcClient.Instance.OnChangeConnectState += states.Add;
            Assert.True(RcClient.Instance.Connect());
            RcClient.Instance.OnUpdate();
            RcClient.Instance.OnUpdate();
            Assert.Equal(new[] { ERcConnectState.WAITING_FOR_CONNECT, ERcConnectState.DISCONNECT }, states);
            Assert.Null(RcClient.Instance.Rc.Token);
        }

        // The ping check holds no peer after Connect: Disconnect has nothing to close.
        [Fact]
        public void ConnectGameServerTest_DisconnectAfterConnect_ClosesNothing()
        {
            var check = new ConnectGameServerTest();
            Assert.True(check.Connect("localhost"));
            check.Disconnect();
            Assert.False(check.RequestOperation(EType.Login, null, null));
        }

        [Fact]
        public void NetGame_EntersWorld_AndServerEventsBecomeItems()
        {
            // The avatar's id 31, spawn point and 400 hp all come from the local server's data.
            var me = EnterWorld();
            Assert.Equal(GameState.WorldEntered, m_game.State);
            Assert.Equal((31, new Vector3(123.8056f, 33.6f, 240.2679f), 400), (me.Id, me.Position, (int)me.Property["hp"]));
            Assert.Contains("spawn 31 Player", m_log);

            // An avatar with id 50 subscribed by the server becomes an Item under
            // EItemType.Avatar. It is announced through OnItemAdded and is not owned by this
            // client.
            Send(new ItemSubscribed { m_itemId = 50, m_itemType = (byte)EItemType.Avatar, m_positionX = 1, m_avatarsItemId = 50, m_replication = new ItemReplicationSnapshot() });
            Item other = m_game.Items[EItemType.Avatar][50];
            Assert.Equal((true, false, 1f), (m_log.Contains("added 50"), other.IsMine, other.Position.x));
            ItemMoved moved = null;
            other.Moved += (i, d) => moved = d;
            // These four events all update item 50. The move sets Position and reaches the Moved
            // handler with its m_dt. The property sets Team, ItemChangeState sets State, and the
            // damage event calls OnPlayerDamageInfo with caster 50 and 10 xp.
            Send(new ItemMoved { m_itemId = 50, m_position = new Vec3(5, 0, 7), m_dt = 0.1f });
            Props(50, "team", 2);
            Send(new ItemChangeState { m_itemId = 50, m_state = (byte)EItemStates.Death });
            Send(new Sv2Cl_DamageInfo { casterId = 50, rewardXp = 10 });
            Assert.Equal((new Vector3(5, 0, 7), 0.1f, 2, EItemStates.Death), (other.Position, moved.m_dt, other.Team, other.State));
            Assert.Contains("damage 50 10", m_log);
            Send(new ItemDestroyed { m_itemId = 50 });
            Assert.False(m_game.Items[EItemType.Avatar].ContainsKey(50));
            Assert.Contains("removed 50", m_log);
        }

        [Fact]
        public void ReplyOrEvent_ForUnknownRequestOrItem_IsIgnored()
        {
            EnterWorld();
            // The log is cleared so that entries from entering the world don't count.
            m_log.Clear();
            var reply = new Dictionary<byte, object> { { (byte)ParameterCode.Subscription, 999 } };
            // Subscription 999 matches no request that was sent, so the response is refused. Item
            // 77 was never subscribed, so its move, property and destroy events reach no listener
            // and m_log stays empty.
            Assert.False(m_peer.OpManager.OnOperationResponsed(EType.Move, reply, ReturnCode.Ok));
            Send(new ItemMoved { m_itemId = 77, m_position = new Vec3(1, 1, 1) });
            Props(77, "team", 1);
            Send(new ItemDestroyed { m_itemId = 77 });
            Assert.Empty(m_log);
        }

        [Theory]
        [InlineData(false, ReturnCode.InternalSvError)]
        [InlineData(true, ReturnCode.OnNoResponce)]
        public void Request_Refused_OrUnanswered_CallsBackFauled(bool noAnswer, ReturnCode expected)
        {
            EnterWorld();
            EOpRet ret = EOpRet.IN_PROGRESS;
            IOperationHandler handler = null;
            // The jump request fails in one of two ways. In one, the next m_game.Update brings the
            // server's InternalSvError. In the other, only time passes and OpManager.Update ends
            // the request as OnNoResponce. Both call back with FAULED.
            Assert.True(MMO.Client.Unity.Operations.Cl2Sv_Jump.SendRequest(m_game, (h, r) => { handler = h; ret = r; }));
            if (noAnswer)
            {
                // m_game.Update is not called in this branch, so the code recorded on the handler
                // is OnNoResponce rather than the server's error.
                Host.Frame(11f);
                m_peer.OpManager.Update();
            }
            else
                m_game.Update();
            Assert.Equal((EOpRet.FAULED, expected), (ret, ((ClientOperationHandler<Op.Cl2Sv_Jump.Request, Op.Cl2Sv_Jump.Response>)handler).ReturnCode));
        }

        [Fact]
        public void MyItem_Requests_ArriveWithTheirValues()
        {
            var me = EnterWorld();
            me.RequestMove(0.02f, 0.02f, new Vector3(1, 2, 3));
            me.RequestLookToPoint(new Vector3(4, 5, 6));
            me.RequestJump();
            Assert.True(me.TryAttack(0, new Vector3(1, 0, 0), new Vector3(0, 0, 1)));
            me.TryCreateExplosion(new Vector3(7, 8, 9), 5, 50, 57);
            // The third argument of TryAttack becomes the slot id. Weapon type 2 sends ray
            // parameters (target 77, chunk 2), and type 5 sends client-bullet parameters with
            // m_isSpawnBullet set.
            Assert.True(new BaseWeapon(AddWeapon(9002, 2), me).TryAttack(Vector3.zero, Vector3.one, 3, true, 77, 2));
            Assert.True(new BaseWeapon(AddWeapon(9005, 5), me).TryAttack(Vector3.zero, Vector3.one, 4));
            // LostMoveFrame is 1 while the requests of this frame are pending, and back to 0 after
            // the m_game.Update at the end of the test.
            Assert.Equal(1, m_game.LostMoveFrame);

            var move = m_peer.Last<Op.Move.Request>(EType.Move);
            Assert.Equal((1f, 2f, 3f, 0.02f), (move.m_pos.x, move.m_pos.y, move.m_pos.z, move.m_dt));
            var look = m_peer.Last<Op.LookToPoint.Request>(EType.LookToPoint);
            Assert.Equal((31, 4f, 5f, 6f), (look.m_itemId, look.m_fTargetPosX, look.m_fTargetPosY, look.m_fTargetPosZ));
            Assert.Contains(m_peer.Sent, s => s.Key == EType.Cl2Sv_Jump);
            var boom = m_peer.Last<Op.CreateExplosion.Request>(EType.CreateExplosion);
            // TryCreateExplosion's arguments 5, 50 and 57 arrive as bullet id, target item id and
            // weapon id, and the position's z of 9 is kept.
            Assert.Equal((31, 9f, 5, 50, 57), (boom.m_itemId, boom.m_pos.z, boom.m_bulletId, boom.m_targetItemId, boom.m_weaponId));

            var attacks = m_peer.Sent.Where(s => s.Key == EType.TryAttack).Select(s => { var r = new Op.TryAttack.Request(); r.From(s.Value); return r; }).ToList();
            // Slot ids in send order: the avatar's own TryAttack uses slot 0, and the two
            // BaseWeapon attacks pass 3 and 4.
            Assert.Equal(new ushort[] { 0, 3, 4 }, attacks.Select(a => a.m_iSlotId));
            Assert.True(attacks.All(a => a.m_itemId == 31));
            // The slot 0 attack carries bullet parameters: spawn position (1,0,0) and direction
            // (0,0,1) as given, with -1 as the target id.
            Assert.Equal((1f, 1f, -1), (attacks[0].m_paramsBullet.m_spawnPos.x, attacks[0].m_paramsBullet.m_spawnDir.z, attacks[0].m_paramsBullet.m_itemTargetId));
            Assert.Equal((77, (byte)2, true), (attacks[1].m_paramsRay.m_itemTargetId, attacks[1].m_paramsRay.m_chunkId, attacks[2].m_paramsClietBullet.m_isSpawnBullet));

            m_game.Update();
            Assert.Equal(0, m_game.LostMoveFrame);
        }

        [Fact]
        public void Weapon_Attack_WaitsForCooldownAmmoAndEnergy()
        {
            var me = EnterWorld();
            var gun = new BaseWeapon(57, me);
            Assert.True(gun.TryAttack(Vector3.zero, Vector3.forward, 0, false));
            // A second shot straight after the first is refused. Letting Cooldown plus 0.1 of
            // frame time pass allows a shot again.
            Assert.False(gun.TryAttack(Vector3.zero, Vector3.forward, 0, false));
            Host.Frame(gun.Cooldown + 0.1f);
            Assert.True(gun.TryAttack(Vector3.zero, Vector3.forward, 0, false));
            // A new weapon built with the extra arguments 0 and 10 refuses even its first shot.
            Assert.False(new BaseWeapon(57, me, 0, 10).TryAttack(Vector3.zero, Vector3.forward, 0, false));

            var energyGun = new BaseWeapon(AddWeapon(9010, 1, 50), me);
            // The weapon's energy cost is 50, compared against the avatar's sprpwr property: 40
            // refuses the attack and 60 allows it.
            Props(31, "sprpwr", 40);
            Assert.False(energyGun.IsCanAttack());
            Props(31, "sprpwr", 60);
            Assert.True(energyGun.IsCanAttack());
        }

        [Fact]
        public void Weapon_ServerReloadAndBulletEvents_RefillClipFromStorage()
        {
            var me = EnterWorld();
            var gun = me.Inventory.WeaponsBySlots[0];
            // Sets the clip of slot 0 of avatar 31 to 5 bullets.
            Send(new Sv2Cl_WeaponChangeBulletsCount(31, 0, 5));
            Assert.Equal(5, gun.CurrBulletsCount);
            Send(new ItemWeaponChangeState(31, 0, (byte)EWeaponState.RELOAD, 1f));
            // While the state is RELOAD the weapon won't fire. Going back to IDLE refills it, so
            // the clip of 5 becomes 30 and storage is left at 155.
            Assert.False(gun.TryAttack(Vector3.zero, Vector3.forward, 0, false));
            Send(new ItemWeaponChangeState(31, 0, (byte)EWeaponState.IDLE, 1f));
            Assert.Equal((30, 155), (gun.CurrBulletsCount, gun.StorageBulletsCount));
        }

        [Fact]
        public void Avatar_BuildsInventoryFromEquipment_AndTracksActiveWeaponKillsDeaths()
        {
            var me = EnterWorld();
            // Slot layout built from the avatar's equipment: weapon 57 in slot 0, weapon 14 in
            // slot 7, and the other slots empty.
            Assert.Equal(new[] { 57, 0, 0, 0, 0, 0, 0, 14 }, me.Inventory.WeaponsBySlots.Select(w => w == null ? 0 : w.Id));
            int active = -1, changed = 0;
            me.onChangeActiveWeapon += id => active = id;
            me.onChangeWeapon += () => changed++;
            // Putting weapon 14 into slot 1 with m_armoredBullets 2 gives that weapon 2 bullets
            // and fires onChangeWeapon once. The $wpn_atv property makes onChangeActiveWeapon
            // report 1, and kills and deads become KillsStats 3 and DeathStats 2.
            Send(new ItemChangeWeaponInSlot(31, 1, new ItemEquipmentSlotInfo { m_weaponId = 14, m_count = 1,
                m_params = new ItemEquipmentWeaponParams { m_armoredBullets = 2 }, m_upgrades = new ItemEquipmentSlotUpgrades() }));
            Send(new ItemProperties { m_itemId = 31, m_properties = Custom("$wpn_atv", 1, "kills", 3, "deads", 2) });
            var slot1 = me.Inventory.WeaponsBySlots[1];
            Assert.Equal((14, 2, 1, 1, 3, 2), (slot1.Id, slot1.CurrBulletsCount, changed, active, me.KillsStats, me.DeathStats));
        }

        [Fact]
        public void BoxSlots_TakeStateFromReception_StartAndBuyOpening()
        {
            var rc = new Rc(this, m_settings);
            m_peer = new RecordingPeer(rc, true);
            rc.Init(m_peer);
            bool loaded = false;
            rc.Boxes.LoadAsynch(() => loaded = true);
            // The callback of LoadAsynch has run by the time of the assert below. The asserted
            // slot, readiness and Sec2Open values are what Boxes derives from this state after
            // Host.Frame(100f).
            Answer(rc, EType.Cl2Rc_GetBoxesState, new Op.Cl2Rc_GetBoxesState.Response { m_state = new RcBoxesState { m_boxId1 = 1, m_boxId2 = 1003, m_boxId3 = -1, m_boxId4 = 2, m_timeToEndOpening = 600 } });
            Host.Frame(100f);
            Assert.Equal((true, 3, true, false, 2900), (loaded, rc.Boxes.GetBoxBySlot(1), rc.Boxes.IsBoxReady(1), rc.Boxes.IsBoxReady(3), rc.Boxes.Sec2Open));

            rc.Boxes.TryStartOpenBox(3);
            Assert.Equal(3, m_peer.Last<Op.Cl2Rc_TryStartOpenBox.Request>(EType.Cl2Rc_TryStartOpenBox).m_slotId);
            // A successful start answer carries opening index 3, which becomes OpeningSlotIndex.
            Answer(rc, EType.Cl2Rc_TryStartOpenBox, new Op.Cl2Rc_TryStartOpenBox.Response { m_bSuccess = true, m_state = new RcBoxesState { m_boxId4 = 2, m_openingIndex = 3 } });
            Assert.Equal(3, rc.Boxes.OpeningSlotIndex);

            rc.Boxes.TryBuyOpenBox(3, false);
            var buy = m_peer.Last<Op.Cl2Rc_TryEndOpenBox.Request>(EType.Cl2Rc_TryEndOpenBox);
            Assert.Equal((3, false), (buy.m_slotId, buy.m_useMoney));
            // A failed end-opening answer (m_bSuccess false) leaves OpeningSlotIndex at 3, even
            // though its state says -1.
            Answer(rc, EType.Cl2Rc_TryEndOpenBox, new Op.Cl2Rc_TryEndOpenBox.Response { m_bSuccess = false, m_state = new RcBoxesState { m_openingIndex = -1 } });
            Assert.Equal(3, rc.Boxes.OpeningSlotIndex);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void Rules_ReportKillFeedPropertiesAndGameEnd(bool energyGrab)
        {
            EnterWorld();
            var go = new GameObject("rules");
            // The 5 passed to Event below matches this UniqueId. The theory runs once with
            // EnergyGrab and once with TeamDeathmatch.
            go.AddComponent<UniqueId>().id = 5;
            SceneRules rules = energyGrab ? go.AddComponent<EnergyGrab>() : go.AddComponent<TeamDeathmatch>();
            m_log.Clear();

            Event(5, 0, new Hashtable { { "killer", "A" }, { "target", "B" }, { "wid", 57 } });
            Assert.True(rules.SetProperty("roundTime", 300));
            // Account 7 ties the result for account 7 to avatar 31, named LP, on team 1. The
            // result for unknown account 99 yields no PlayerInfo, so m_endInfo holds exactly one
            // entry.
            Props(31, "accId", 7, "team", 1, ItemPropertiesName.Name, "LP");
            Send(new GameEnd { m_winnerTeamId = 1, m_results = new List<PlayerGameResult> {
                new PlayerGameResult { m_accountId = 7, m_kills = 3, m_death = 1 }, new PlayerGameResult { m_accountId = 99 } } });

            // The order is checked as well: kill feed, then ruler event, then the property change,
            // then the game end.
            Assert.Equal(new[] { "kill A B 57", "rules event 0", "rules roundTime 300", "end 1" }, m_log);
            var info = Assert.Single(m_endInfo);
            Assert.Equal((31, "LP", 1, 3, 1), (info.AvatarId, info.Name, info.Team, info.Kills, info.Deads));
        }

        #region listeners

        /// <summary>
        /// Each callback adds a short line to m_log for the tests to compare. LogDebug and
        /// OnSceneObjectAdded record nothing, and IsDebugLogEnabled is false.
        /// </summary>
        public bool IsDebugLogEnabled => false;
        public void LogDebug(NetGame game, string message) { }
        public void LogError(NetGame game, string message) => m_log.Add("error " + message);
        public void OnConnect(NetGame game) => m_log.Add("connect");
        public void OnSpawnLocalPlayer(NetGame game, Item item, string prefab, Vector3 pos) => m_log.Add("spawn " + item.Id + " " + prefab);
        public void OnDisconnect(NetGame game, StatusCode code) => m_log.Add("disconnect " + code);
        public void OnItemAdded(NetGame game, Item item) => m_log.Add("added " + item.Id);
        public void OnSceneObjectAdded(SceneObjectWrapper so) { }
        public void OnItemRemoved(NetGame game, Item item) => m_log.Add("removed " + item.Id);
        public void ShowKillInfo(NetGame game, string killer, string target, int weaponId) => m_log.Add($"kill {killer} {target} {weaponId}");
        /// <summary>
        /// Keeps the PlayerInfo list so the assertions after GameEnd can inspect it.
        /// </summary>
        public void OnGameEnd(int winner, List<PlayerInfo> info) { m_log.Add("end " + winner); m_endInfo = info; }
        public void OnGameRulerEvent(NetGame game, int ev, Hashtable param) => m_log.Add("rules event " + ev);
        public void OnGameRulesPropertyChanged(NetGame game, string name, object value) => m_log.Add($"rules {name} {value}");
        /// <summary>
        /// caster may be null, and the line then has an empty id.
        /// </summary>
        public void OnPlayerDamageInfo(Item caster, Sv2Cl_DamageInfo data) => m_log.Add($"damage {caster?.Id} {data.rewardXp}");
        public void OnConnect() => m_log.Add("connect");
        public void OnLogining(int iAccountId, string strToken) => m_log.Add($"login {iAccountId} {strToken}");
        public void OnDisconnect(StatusCode code) => m_log.Add("disconnect " + code);

        #endregion
    }
}
