/*
 * Drives the offline game server the way the client does. Each test builds a PeerLocalServer on
 * the shared listener and queues requests with Send, which fills the request and hooks a
 * completion callback. Service then runs everything queued, and the assertions read the handler's
 * Response, the peer's money and gold fields, and the listener's ordered log of status changes,
 * replies and events. The bool given to NewPeer picks the handler set that answers: login and gold
 * purchases on one side, world entry on the other. The last tests call OperationsManager and the
 * request (de)serialisation directly, without a peer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ExitGames.Client.Photon;
using MMO.Client.Unity;
using MMO.Client.Unity.LocalGame;
using MMO.Common;
using MMO.Common.NetData;
using MMO.Common.Operations;
using MMO.Server.World.Objects;
using StaticData.Bonuses;
using UnityEngine;
using Xunit;
using Buy = MMO.Common.Operations.Cl2Sv_BuyGolds;

namespace Tests
{
    /// <summary>
    /// The offline server driven as the client drives it: a request through Peer.OpManager
    /// (OpCustom), then Service, the reply through the finish callback and events through the listener.
    /// </summary>
    public class LocalServerTests : EngineTest
    {
        /// <summary>
        /// Status codes and event codes go into one ordered Log, and event payloads are kept for
        /// decoding. Operation responses are ignored here because replies are observed through the
        /// handler's finish callback instead.
        /// </summary>
        class Listener : IPhotonPeerListener
        {
            /// <summary>
            /// Send's reply callback writes into this same list, so one sequence shows connects,
            /// replies and events in the order they happened.
            /// </summary>
            public List<string> Log = new List<string>();
            public List<EventData> Events = new List<EventData>();
            public void DebugReturn(DebugLevel level, string message) { }
            public void OnOperationResponse(OperationResponse response) { }
            public void OnStatusChanged(StatusCode statusCode) { Log.Add(statusCode.ToString()); }
            public void OnEvent(EventData eventData) { Log.Add(((EDataType)eventData.Code).ToString()); Events.Add(eventData); }
        }

        /// <summary>
        /// Pairs a client handler with the return code its finish callback delivers. Ret stays null
        /// until a reply, or the manager's timeout, reaches the callback.
        /// </summary>
        class Call<TReq, TResp> where TReq : OperationData, new() where TResp : OperationData, new()
        {
            public ClientOperationHandler<TReq, TResp> H = new ClientOperationHandler<TReq, TResp>();
            public EOpRet? Ret;
        }

        /// <summary>
        /// xUnit builds a new test-class instance per test, so each test starts with an empty log
        /// and event list.
        /// </summary>
        readonly Listener m_listener = new Listener();

        /// <summary>
        /// bToRc picks which server handler set answers. With true, Login and Cl2Sv_BuyGolds
        /// succeed; with false, EnterToWorld and TryPickUp are handled and Login fails with
        /// InternalSvError.
        /// </summary>
        PeerLocalServer NewPeer(bool bToRc)
        {
            return new PeerLocalServer(m_listener, ConnectionProtocol.Udp, bToRc);
        }

        /// <summary>
        /// Only fills and queues the request; nothing is processed until the caller runs
        /// peer.Service, so several requests can be queued before one pass.
        /// </summary>
        Call<TReq, TResp> Send<TReq, TResp>(PeerLocalServer peer, EType op, Action<TReq> fill = null)
            where TReq : OperationData, new() where TResp : OperationData, new()
        {
            var call = new Call<TReq, TResp>();
            fill?.Invoke(call.H.Request);
            // The callback records the return code and logs "reply <op>", which places the reply
            // relative to the events in the listener's log.
            Assert.True(peer.OpManager.Send(op, call.H, (h, ret) => { call.Ret = ret; m_listener.Log.Add("reply " + op); }));
            return call;
        }

        /// <summary>
        /// Performs one complete purchase round trip. SUCCESS is expected even for a refused
        /// purchase, because refusal comes back as m_bSuccess false in the response, not as a
        /// failed operation.
        /// </summary>
        Buy.Response BuyGolds(PeerLocalServer peer, int golds, string token)
        {
            var call = Send<Buy.Request, Buy.Response>(peer, EType.Cl2Sv_BuyGolds, r => { r.m_iGolds = golds; r.m_strToken = token; });
            peer.Service();
            Assert.Equal(EOpRet.SUCCESS, call.Ret);
            return call.H.Response;
        }

        [Fact]
        public void Login_RepliesWithLocalAccountMoneyAndGold()
        {
            var peer = NewPeer(true);
            // Money and gold added to the peer before login must appear unchanged in the login
            // reply.
            peer.AddMoney(40);
            peer.AddGold(7);
            var login = Send<Login.Request, Login.Response>(peer, EType.Login);
            peer.Service();

            Assert.Equal(EOpRet.SUCCESS, login.Ret);
            var r = login.H.Response;
            Assert.Equal((ELoginType.eNORMAL, "LP", 0, "LOCAL_GAME", 40, 7),
                (r.m_eLoginType, r.m_strUserName, r.m_iAccontId, r.m_strConnectionToken, r.m_iMoney, r.m_iGolds));
        }

        /// <summary>
        /// Each row gives the pack requested, its money cost and the gold it grants. First row:
        /// money 249 is refused and stays 249 with gold 0; one more makes 250, and the purchase
        /// leaves money 0 and gold 750.
        /// </summary>
        [Theory]
        [InlineData(2500, 250, 750)]
        [InlineData(7500, 650, 2000)]
        [InlineData(25000, 2000, 7000)]
        [InlineData(75000, 5400, 20000)]
        [InlineData(250000, 16500, 70000)]
        public void BuyGolds_Pack_TakesMoneyForGold_OnlyWhenMoneySuffices(int pack, int cost, int gold)
        {
            var peer = NewPeer(true);
            // One short of the cost: the purchase must be refused and neither balance may change.
            peer.AddMoney(cost - 1);
            Assert.False(BuyGolds(peer, pack, null).m_bSuccess);
            Assert.Equal((cost - 1, 0), (peer.m_money, peer.m_gold));

            peer.AddMoney(1);
            var bought = BuyGolds(peer, pack, null);
            Assert.True(bought.m_bSuccess);
            // Both the reply and the peer's own fields must show the new balances.
            Assert.Equal((0, gold), (bought.m_iMoney, bought.m_iGolds));
            Assert.Equal((0, gold), (peer.m_money, peer.m_gold));
        }

        [Theory]
        [InlineData(1000, null)]            // no such pack
        [InlineData(0, "not-a-valid-token")] // token purchase with a wrong token
        public void BuyGolds_UnknownPackOrWrongToken_IsRefused(int golds, string token)
        {
            var peer = NewPeer(true);
            // Ample money, so a refusal here can only come from the pack or the token, and the
            // balances must stay as they were.
            peer.AddMoney(100000);
            Assert.False(BuyGolds(peer, golds, token).m_bSuccess);
            Assert.Equal((100000, 0), (peer.m_money, peer.m_gold));
        }

        [Fact]
        public void EnterToWorld_RepliesThenSendsAvatarPropertiesAndBonuses()
        {
            // The two generators are already in the scene when EnterToWorld is served. The world
            // entry draws a bonus from each generator.
            var weapons = new GameObject("super weapons").AddComponent<BonusGenerator>();
            weapons.bonusType = (int)EBonusType.SuperWeapon; // weapon 14 alone in the shipped data
            weapons.transform.position = new Vector3(1, 2, 3);
            weapons.transform.rotation = Quaternion.Euler(0, 90, 0);
            var none = new GameObject("consumables").AddComponent<BonusGenerator>();
            none.bonusType = (int)EBonusType.Consumable; // the shipped data has none: no bonus drawn
            none.bonusId = -1;

            var peer = NewPeer(false);
            // Connect produces the "Connect" status that opens the expected log.
            peer.Connect("", "");
            var enter = Send<EnterToWorld.Request, EnterToWorld.Response>(peer, EType.EnterToWorld);
            peer.Service();

            // The reply comes before any event: first the avatar's ItemSubscribed and
            // ItemProperties, then the bonus weapon's ItemSubscribed and a property change.
            Assert.Equal(new[] { "Connect", "reply EnterToWorld", "ItemSubscribed", "ItemProperties", "ItemSubscribed", "ItemPropertiesChanged" }, m_listener.Log);
            var resp = enter.H.Response;
            Assert.Equal((31, 123.8056f, 33.6f, 240.2679f, 57), (resp.m_itemId, resp.m_fPositionX, resp.m_fPositionY, resp.m_fPositionZ, resp.m_equip[0].m_weaponId));

            // Events holds only events, not status or reply entries: index 0 is the avatar's
            // subscription, 1 its properties and 2 the bonus weapon.
            var props = new EventDataReader(m_listener.Events[1].Parameters).Read<ItemProperties>();
            Assert.Equal((31, 400), (props.m_itemId, (int)props.m_properties.m_values["hp"]));

            var bonus = new EventDataReader(m_listener.Events[2].Parameters).Read<ItemSubscribed>();
            Assert.Equal(((byte)EItemType.Weapon, 14, 1f, 2f, 3f), (bonus.m_itemType, bonus.m_replication.m_weaponId, bonus.m_positionX, bonus.m_positionY, bonus.m_positionZ));
            // The rotation is compared to three decimals because the Euler angle round-trips
            // through a quaternion with float error.
            Assert.Equal(90f, bonus.m_rotation, 3);
            // The bonus is also registered among the peer's items under the id it was sent with.
            Assert.True(peer.Items.ContainsKey(bonus.m_itemId));
        }

        [Fact]
        public void TryPickUp_IsLoggedWithoutReply_LaterRequestsStillRun()
        {
            var peer = NewPeer(false);
            // Both requests are queued before a single Service, so EnterToWorld runs in the same
            // pass after the unsupported TryPickUp.
            var pick = Send<TryPickUp.Request, TryPickUp.Response>(peer, EType.TryPickUp);
            var enter = Send<EnterToWorld.Request, EnterToWorld.Response>(peer, EType.EnterToWorld);
            var log = new StringWriter();
            // Console output is captured to find the "Unsupported!" message, and restored in
            // finally so later tests keep stdout even if Service throws.
            var stdout = Console.Out;
            Console.SetOut(log);
            try
            {
                peer.Service();
            }
            finally
            {
                Console.SetOut(stdout);
            }

            Assert.Null(pick.Ret);
            Assert.Equal(EOpRet.SUCCESS, enter.Ret);
            Assert.Contains("Unsupported!", log.ToString());

            // Without a reply the client gives the request up after its timeout.
            Host.Frame(11f);
            // The 11 s frame takes the request past the wait the manager allows, and Update
            // delivers FAULED with OnNoResponce to the pending callback.
            peer.OpManager.Update();
            Assert.Equal((EOpRet.FAULED, ReturnCode.OnNoResponce), (pick.Ret.Value, pick.H.ReturnCode));
        }

        [Fact]
        public void MoneyAndGold_WrittenToDb_AreReadByNextRun()
        {
            var first = NewPeer(true);
            first.AddMoney(300);
            // 300 money minus the pack's cost of 250 leaves 50, and the pack grants 750 gold.
            Assert.True(BuyGolds(first, 2500, null).m_bSuccess); // writes money 50, gold 750

            // A new run: PlayerPrefs are read again from their file.
            string path = Host.PlayerPrefsPath;
            // Reading once under another path makes the host drop the values it holds, so the next
            // read under the real path must come from the file the first peer wrote.
            Host.PlayerPrefsPath = path + ".other";
            PlayerPrefs.GetInt("sv_m_money");
            Host.PlayerPrefsPath = path;

            var next = NewPeer(true);
            var login = Send<Login.Request, Login.Response>(next, EType.Login);
            next.Service();
            Assert.Equal((50, 750), (login.H.Response.m_iMoney, login.H.Response.m_iGolds));
        }

        [Fact]
        public void Request_ForTheOtherHandlerSet_FailsWithInternalError()
        {
            // The peer built with false has no Login handler, so the request comes back as a
            // failed operation with InternalSvError.
            var peer = NewPeer(false);
            var login = Send<Login.Request, Login.Response>(peer, EType.Login);
            peer.Service();
            Assert.Equal((EOpRet.FAULED, ReturnCode.InternalSvError), (login.Ret.Value, login.H.ReturnCode));
        }

        /// <summary>
        /// Registered under Move, its handler always fails in OnStart. LookToPoint stays
        /// unregistered, so the theory covers both the no-handler and the failed-handler case.
        /// </summary>
        class FailingOp : BaseOperation
        {
            public override EType OpType { get { return EType.Move; } }
            public override IOperationHandler CreateHandler() { return new Handler(); }

            class Handler : SvBaseOperationHandler<Login.Request, Login.Response, object>
            {
                public Handler() : base(null) { }
                public override EOpRet OnStart() { return EOpRet.FAULED; }
            }
        }

        [Theory]
        [InlineData(EType.LookToPoint, ReturnCode.InternalSvError)] // no handler
        [InlineData(EType.Move, ReturnCode.OperationFauled)]        // the handler fails
        public void OperationsManager_UnknownOrFailed_AnswersOnlySubscription(EType op, ReturnCode expected)
        {
            var manager = new OperationsManager();
            manager.Register(new FailingOp());
            // The request carries a subscription value of 5 and one other parameter; only the
            // subscription entry may come back in the reply.
            var request = new Dictionary<byte, object> { { (byte)ParameterCode.Subscription, 5 }, { 1, "guid" } };

            // The out code separates the two failures: InternalSvError for no handler,
            // OperationFauled for a handler that fails.
            var reply = manager.OnOperationRequested(op, request, out ReturnCode code);
            Assert.Equal(expected, code);
            Assert.Equal(new Dictionary<byte, object> { { (byte)ParameterCode.Subscription, 5 } }, reply);
        }

        [Fact]
        public void Request_RoundTrip_KeepsFields_AndLeavesSubscriptionKeyFree()
        {
            var sent = new EnterToWorld.Request { m_strWorldName = "w", m_iAccountId = 3, m_strToken = "t" };
            // To() must leave the subscription key unused so the sender can add it, and From()
            // must ignore that extra key when reading the fields back.
            var data = sent.To();
            Assert.False(data.ContainsKey((byte)ParameterCode.Subscription));

            data[(byte)ParameterCode.Subscription] = 9;
            var got = new EnterToWorld.Request();
            got.From(data);
            Assert.Equal(("w", 3, "t"), (got.m_strWorldName, got.m_iAccountId, got.m_strToken));
        }
    }
}
