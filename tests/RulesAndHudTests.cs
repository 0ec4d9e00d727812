/*
 * Exercises battle rules, HUD widgets and dialogs in the offline session, with server events fed
 * in through the GameTest helpers (Event, Send, Props) and time advanced with Host.Frame and
 * Host.RunFrames. Widgets are assembled by Build, which fills their unset UI fields with child
 * objects, and Mode places a rules view on the running battle's canvas. The usual order is: start
 * the battle, build the widgets, run a frame so their Start methods run, then send events and
 * assert. Console output is captured for each test and checked in Dispose for engine-logged
 * exceptions. Queued reads the local server's private queue by reflection to see which operations
 * the client sent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Core;
using ExitGames.Client.Photon;
using LevelObjects;
using MMO.Client.Unity;
using MMO.Client.Unity.LocalGame;
using MMO.Client.Unity.World.Objects;
using MMO.Client.Unity.World.Rules;
using MMO.Common;
using MMO.Common.Mathv;
using MMO.Common.NetData;
using MMO.Common.Operations;
using MMO.Server.World.Objects;
using Rules;
using UI;
using UI.Battle;
using UI.Battle.CTF;
using UnityEngine;
using UnityEngine.UI;
using Utils.UiAnim;
using Xunit;
using Object = UnityEngine.Object;
using TeamFlag = MMO.Client.Unity.World.Objects.TeamFlag;

namespace Tests
{
    /// <summary>
    /// Rules views, battle HUD and widgets in the offline session; the widgets are built as
    /// the battle scene would hold them, and server events reach NetGame as its peer hands them on.
    /// </summary>
    public class RulesAndHudTests : GameTest, IDisposable
    {
        /// <summary>A rules kind whose server synchs team scores (no client rules class has them).</summary>
        public class ScoreRules : TeamDeathmatch
        {
            /// <summary>
            /// Synched properties are written by name: replication and SetProperty("score1", ...)
            /// in the tests land in these fields.
            /// </summary>
            [MMO.Common.World.SceneObjectTypes.SynchProperty] public int score1, score2, maxscore;
        }

        /// <summary>
        /// Console output is redirected to this writer in the constructor and restored in Dispose,
        /// once per test.
        /// </summary>
        private readonly StringWriter m_log = new StringWriter();
        private readonly TextWriter m_console = Console.Out;
        private readonly GameObject m_prefabs;

        public RulesAndHudTests()
        {
            Console.SetOut(m_log);
            // Templates under an inactive holder sleep; their copies wake.
            m_prefabs = new GameObject("Prefabs");
            // Templates placed under this inactive holder do not run Start or Update; copies made
            // from them do.
            m_prefabs.SetActive(false);
        }

        public void Dispose()
        {
            Console.SetOut(m_console);
            // The engine only logs what a Start, Update or coroutine throws.
            Assert.DoesNotContain("[Exception]", m_log.ToString());
        }

        private static GameRules StartBattle()
        {
            StartSession();
            return Game.Instance.Rules;
        }

        /// <summary>A mode's rules on the battle's HUD; the local player reports to it as on attach.</summary>
        private static T Mode<T>(Action<T> setup) where T : GameRules
        {
            // The mode shares the battle's canvas, label root and podium position, so HUD
            // assertions look at the same objects the session uses.
            GameRules battle = StartBattle();
            var mode = Build<T>();
            mode.m_canvas = battle.m_canvas;
            mode.m_lablesRoot = battle.m_lablesRoot;
            mode.m_finalViewPos = battle.m_finalViewPos;
            // setup runs before the frame so the mode's Start sees the scene objects and widgets
            // it needs.
            setup(mode);
            Host.Frame();
            // The local player already exists when the mode is built, so it is reported to the
            // mode by hand, as an attach would do.
            mode.OnCreatePlayer(battle.LocalPlayer);
            return mode;
        }

        private static T Scene<T>(int id, Transform parent = null) where T : SceneObjectWrapper
        {
            // Only one SceneRules is kept: the session's is removed first, so
            // FindObjectOfType<SceneRules> later returns the new one.
            if (typeof(SceneRules).IsAssignableFrom(typeof(T)))
                Object.DestroyImmediate(Object.FindObjectOfType<SceneRules>().gameObject);
            var unique = Add<UniqueId>(typeof(T).Name, parent);
            // The id is the scene object id that replication events address, as with object 2 for
            // the domination point in Point.
            unique.id = id;
            return unique.gameObject.AddComponent<T>();
        }

        private static T Add<T>(string name, Transform parent = null) where T : Component
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            // Every GameObject already has a Transform, so Add<Transform> returns that one instead
            // of adding another.
            return go.GetComponent<T>() ?? go.AddComponent<T>();
        }

        /// <summary>T with a child for each of its unset engine fields, as a scene holds them.</summary>
        private static T Build<T>(Transform parent = null) where T : Component
        {
            var c = Add<T>(typeof(T).Name, parent);
            foreach (FieldInfo f in typeof(T).GetFields())
            {
                Type t = f.FieldType;
                // Fields are skipped when already set, when not of a component type, or when their
                // type comes from neither the UI assembly nor TextEffectsPlayer.
                if (f.GetValue(c) as Object != null || !typeof(Component).IsAssignableFrom(t) || t.Assembly != typeof(Text).Assembly && t != typeof(TextEffectsPlayer))
                    continue;
                var go = Add<Transform>(f.Name, c.transform).gameObject;
                // Text and TextEffectsPlayer fields get both components on one child, so a widget
                // reaching from one to the other finds it.
                if (t == typeof(Text) || t == typeof(TextEffectsPlayer))
                    go.AddComponent<Text>().gameObject.AddComponent<TextEffectsPlayer>();
                // The field type is only known at run time, so the generic AddComponent<T> is
                // built by reflection and invoked on the child.
                f.SetValue(c, go.GetComponent(t) ?? typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(t).Invoke(go, null));
            }
            return c;
        }

        private static string Txt(Component c) => c.GetComponent<Text>().text;

        private static Hashtable H(params object[] kv)
        {
            var h = new Hashtable();
            // Arguments are read as key, value pairs; an odd count makes the last kv[i + 1] index
            // past the end and throw.
            for (int i = 0; i < kv.Length; i += 2)
                h[kv[i]] = kv[i + 1];
            return h;
        }

        /// <summary>Operations queued on the local game server since the last frame.</summary>
        private static List<EType> Queued()
        {
            var flags = BindingFlags.NonPublic | BindingFlags.Instance;
            var peer = typeof(NetGame).GetField("m_peer", flags).GetValue(Game.Instance.NetGame);
            var queue = (IList)typeof(PeerLocalServer).GetField("m_queue2Server", flags).GetValue(peer);
            return queue.Cast<LocalOperationData>().Select(d => (EType)d.m_customOpCode).ToList();
        }

        /// <summary>An enemy avatar (team 1, account = id) with its body and label.</summary>
        private static ForeignPlayer AddForeign(int id)
        {
            // The avatar is subscribed and given its properties, then a frame lets the spawned
            // object start before its ForeignPlayer is looked up. Its hp 300 of 400 gives the 0.75
            // bar checked later.
            Send(new ItemSubscribed { m_itemId = id, m_positionX = 123, m_positionY = 33, m_positionZ = 260, m_avatarsItemId = id, m_replication = new ItemReplicationSnapshot() });
            Send(new ItemProperties { m_itemId = id, m_properties = Custom("vehicleId", 0, "hp", 300, "hp.max", 400, "team", 1, "accId", id, "name", "Foe") });
            Host.Frame();
            return ((ItemUserData)Game.Instance.NetGame.Items[EItemType.Avatar][id].UserData).m_unityObject.GetComponent<ForeignPlayer>();
        }

        private static EnergyGrabView EnergyGrabMode()
        {
            return Mode<EnergyGrabView>(m =>
            {
                // Replaces the session's scene rules with an EnergyGrab object under id 1.
                Scene<MMO.Client.Unity.World.Rules.EnergyGrab>(1);
                m.m_myScore = Build<UI.Battle.EnergyGrab.TeamScore>(m.transform);
                m.m_enamyScore = Build<UI.Battle.EnergyGrab.TeamScore>(m.transform);
            });
        }

        [Fact]
        public void GameRules_TimerAndGameEnd_ReachHudAndPodium()
        {
            GameRules rules = StartBattle();
            Assert.Same(Object.FindObjectOfType<GameRules>(), rules);
            int tick = 0;
            rules.m_canvas.onTimer += t => tick = t;
            Event(1, 1, H("timer", 75));
            // The timer value reaches both the onTimer subscribers and the prebattle timer text.
            Assert.Equal((75, "75"), (tick, rules.m_canvas.m_prebattleTimer.text));

            Player me = rules.LocalPlayer;
            // accId 7 lets the game match the local player to the first result entry by account.
            Props(me.Item.Id, "accId", 7);
            AddForeign(500);
            List<PlayerInfo> result = null;
            Game.Instance.OnGameEndResult += (team, info) => result = info;
            Send(new GameEnd { m_winnerTeamId = 1, m_results = new List<PlayerGameResult> { new PlayerGameResult { m_accountId = 7, m_kills = 3 }, new PlayerGameResult { m_accountId = 500 } } });
            // Kills are taken from the result entries in the order they were sent: 3 for account
            // 7, 0 for account 500.
            Assert.Equal(new[] { 3, 0 }, result.Select(i => i.Kills));
            Assert.NotNull(Object.FindObjectOfType<GameFinalDlg>());
            var podium = Object.FindObjectOfType<FinalPos>();
            Assert.Same(rules.m_finalViewPos, podium.transform.parent);
            // The podium is placed under the battle's final view position, and both the local
            // player and its view are moved to the first podium slot.
            Assert.Same(podium.m_positions[0], me.transform.parent);
            Assert.Same(podium.m_positions[0], me.View.transform.parent);
        }

        // With the DM RulesInfoView
        [Theory]
        [InlineData(1, 0, 2, 0, 2)]
        [InlineData(2, 9, 1, 0, 1)]
        [InlineData(2, 5, 2, 1, 2)]
        public void Deathmatch_ScoreEvent_RanksByKillsThenDeaths(int kills, int deaths, int foeKills, int foeDeaths, int rank)
        {
            var dm = Mode<Deathmatch>(m =>
            {
                m.m_activationList = new[] { Add<Transform>("Spawns", m.transform) };
                // The spawn holder starts inactive so the assertion below shows that the mode
                // itself activated it.
                m.m_activationList[0].gameObject.SetActive(false);
            });
            Assert.Same(dm, Game.Instance.Rules);
            Assert.True(On(dm.m_activationList[0]));
            var view = Build<UI.Battle.DM.RulesInfoView>();
            view.m_owner = dm.m_canvas;
            AddForeign(500);
            Props(dm.LocalPlayer.Item.Id, "kills", kills, "deads", deaths);
            Props(500, "kills", foeKills, "deads", foeDeaths);

            // The score event carries no values; it makes the rules rank players from the kills
            // and deads set above, and the frame lets the view show the rank.
            Event(1, 4);
            Host.Frame();
            Assert.Equal((rank, "#" + rank), (Deathmatch.LocalPlayerRank, Txt(view.m_rank)));
        }

        [Fact]
        public void CTFView_FlagTouchedAndScores_FlagRidesCarrierScoresShowMyTeamFirst()
        {
            var ctf = Mode<CTFView>(m =>
            {
                m.m_flagViewPref = Build<TeamFlagView>(m_prefabs.transform);
                m.m_flagTeam1 = Scene<TeamFlag>(2);
                m.m_flagTeam2 = Scene<TeamFlag>(3);
                m.m_flagTeam2.teamId = 2;
                foreach (var f in new[] { m.m_flagTeam1, m.m_flagTeam2 })
                {
                    f.m_view = Add<Transform>("Flag", f.transform);
                    f.m_uiAnchore = Add<Transform>("Anchor", f.transform);
                }
                m.m_miniMap = Build<UI.MiniMap.View>();
            });
            Player me = ctf.LocalPlayer;
            // On team 2 the first flag is the enemy's and the second mine, which gives the icon
            // colours below and the minimap turned by 180 degrees.
            Props(me.Item.Id, "team", 2);
            Host.Frame();
            var views = ctf.m_lablesRoot.GetComponentsInChildren<TeamFlagView>();
            Assert.Equal(new[] { Factory.Instance.m_enemyTeamColor, Factory.Instance.m_myTeamColor }, views.Select(v => v.m_icon.color));
            Assert.Equal(180f, ctf.m_miniMap.m_map.localRotation.eulerAngles.z, 3);

            // A position and owner update for flag 1 that names the local player attaches the
            // flag's view to the player's first weapon slot.
            Event(2, 0, H(MMO.Common.World.SceneObjectTypes.TeamFlag.Pos, new Vec3(1, 2, 3), MMO.Common.World.SceneObjectTypes.TeamFlag.Owner, me.Item.Id));
            Assert.Same(me.View.GetWeaponSlot(StaticData.EWeaponSlotType.Slot1).transform, ctf.m_flagTeam1.m_view.parent);
            Event(1, 4, H("score1", 3, "score2", 1));
            Event(1, 4, H("score1", 9));
            // For a team 2 player, score2 is shown as my team's score and score1 as the enemy's;
            // the second event, carrying only score1, leaves the shown 1 and 3 in place.
            Assert.Equal((1, 3), (ctf.m_canvas.MyTeamScore, ctf.m_canvas.EnemyTeamScore));

            // State 2 detaches the flag from its carrier and turns on the alert state of its
            // marker.
            ctf.m_flagTeam1.SetProperty("state", 2);
            Host.Frame();
            Assert.Null(ctf.m_flagTeam1.m_view.parent);
            Assert.True(On(views[0].m_alertState));
            // Destroying the flag's UI anchor removes its marker after the following frames, and
            // the marker drops its team-change handler, leaving one.
            Object.Destroy(ctf.m_flagTeam2.m_uiAnchore.gameObject);
            Host.RunFrames(2);
            Assert.Single(ctf.m_lablesRoot.GetComponentsInChildren<TeamFlagView>());
            // The gone marker no longer hears team changes.
            Assert.Single(ctf.onChangeLocalPlayerTeam.GetInvocationList());
        }

        [Fact]
        public void DestroyBase_OwnBaseHit_ShowsHpAndAlarmsAtMostEveryFiveSeconds()
        {
            var db = Mode<DestroyBase>(m =>
            {
                m.m_redFlag = Scene<Destroyable>(2);
                m.m_blueFlag = Scene<Destroyable>(3);
                m.m_redFlag.hp = m.m_redFlag.hpMax = m.m_blueFlag.hp = m.m_blueFlag.hpMax = 100;
                m.m_audioBaseAttaked.clip = new AudioClip { length = 1f };
            });
            // Two hundred fifty frames with both bases untouched: the alarm must stay silent.
            Host.RunFrames(250);
            Assert.False(db.m_audioBaseAttaked.isPlaying);

            // Not team 2: the own base is the red one, shown in the blue bar.
            db.m_redFlag.hp = 80;
            db.m_blueFlag.hp = 40;
            Host.Frame();
            // The red base at 80 of 100 fills the blue bar to 0.8, the blue base at 40 fills the
            // red bar to 0.4, and the hit on the own base starts the alarm.
            Assert.Equal((0.8f, 0.4f, true), (db.m_blueFlagHpView.fillAmount, db.m_redFlagHpView.fillAmount, db.m_audioBaseAttaked.isPlaying));
            db.m_audioBaseAttaked.Stop();
            // A second hit right after the first must not start the alarm again.
            db.m_redFlag.hp = 60;
            Host.Frame();
            Assert.False(db.m_audioBaseAttaked.isPlaying);
            // After another 250 frames the wait has passed, so the next hit sounds the alarm
            // again.
            Host.RunFrames(250);
            db.m_redFlag.hp = 50;
            Host.Frame();
            Assert.True(db.m_audioBaseAttaked.isPlaying);
        }

        [Fact]
        public void EnergyGrabView_ScoresAndPlayTimer_ShowTeamEnergy()
        {
            EnergyGrabView eg = EnergyGrabMode();
            // Here score2 goes to my side and score1 to the enemy's; my 12 shows a full bar with
            // its effect lit, the enemy's 4 a 0.4 bar without it.
            Event(1, 4, H("score1", 4, "score2", 12));
            Assert.Equal(("12", 1f, true), (eg.m_myScore.m_count.text, eg.m_myScore.m_progress.fillAmount, On(eg.m_myScore.m_effect)));
            Assert.Equal(("4", 0.4f, false), (eg.m_enamyScore.m_count.text, eg.m_enamyScore.m_progress.fillAmount, On(eg.m_enamyScore.m_effect)));

            Host.Frame();
            Assert.False(On(eg.m_timer));
            // The play timer only appears once the scene rules reach the Play state and a timer
            // event arrives.
            Object.FindObjectOfType<SceneRules>().SetProperty("state", (int)MMO.Common.EnergyGrab.EState.Play);
            Event(1, 1, H("timer", 30));
            Host.Frame();
            Assert.Equal((true, "30"), (On(eg.m_timer), Txt(eg.m_timer)));
        }

        [Fact]
        public void Domination_OnCreatePlayer_PlacesMarkerAndUiCopyPerPoint()
        {
            // The point view template sits under the inactive holder; its friend colour is what a
            // point captured by my team is drawn in.
            var pref = Build<DominationPointView>(m_prefabs.transform);
            pref.m_friendColor = Color.green;
            var dom = Mode<Domination>(m =>
            {
                m.m_dominationPointsPref = pref;
                foreach (int id in new[] { 5, 6 })
                {
                    var point = Scene<DominationPoint>(id, m.transform);
                    point.m_name = "P" + id;
                    point.m_captureState = Add<Transform>("Capture", point.transform);
                }
            });
            Host.Frame();
            // Each point gets one marker under the label parent and one copy under the UI parent;
            // the copies are searched including inactive ones.
            var markers = dom.m_uiLableParant.GetComponentsInChildren<DominationPointView>();
            var copies = dom.m_dominationPointsParentInUi.GetComponentsInChildren<DominationPointView>(true);
            Assert.Equal(new[] { "P5", "P6", "P5", "P6" }, markers.Concat(copies).Select(v => v.m_pointName.text));
            // The point lies far left of the camera: the marker points at it, the UI copy has no arrow.
            Assert.Equal((true, false), (On(markers[0].m_arrow), copies.Any(v => On(v.m_arrow))));

            // Giving the capture to the local avatar's team makes the copy's progress bar take the
            // friend colour.
            markers[0].DominationPoint.captureTeam = Game.Instance.NetGame.Avatar.Team;
            markers[0].DominationPoint.SetProperty("captureProgress", 0.5f);
            Assert.Equal((0.5f, Color.green), (copies[0].m_progress.fillAmount, copies[0].m_progress.color));
        }

        /// <summary>A domination point with its four marks, as the scene holds it.</summary>
        private static (DominationPoint, Transform[]) Point(int id)
        {
            var point = Scene<DominationPoint>(id);
            Transform[] marks = "Init Friend Enemy Capture".Split(' ').Select(n => Add<Transform>(n, point.transform)).ToArray();
            (point.m_initPoint, point.m_frendPoint, point.m_enamyPoint, point.m_captureState) = (marks[0], marks[1], marks[2], marks[3]);
            return (point, marks);
        }

        // The server's replication of synced fields reaches the rules, the HUD and a point
        [Fact]
        public void Replication_OfRulesAndPoint_SwitchesHudAndRecoloursPoint()
        {
            GameRules rules = StartBattle();
            var (point, marks) = Point(2);
            Props(rules.LocalPlayer.Item.Id, "team", 1);
            Host.Frame();
            var changed = new List<string>();
            Game.Instance.onGameRulesPropertyChanged += (n, v) => changed.Add(n + " " + v);

            // Object 1 is the session's scene rules, 2 the point built above, and 99 matches no
            // object and must be ignored without an exception, which Dispose checks.
            Send(new SceneObjectReplication { m_objectId = 1, m_properties = H("state", 1, "roundTime", 90) });
            Send(new SceneObjectReplication { m_objectId = 2, m_properties = H("teamId", 1, "captureProgress", 0.5f) });
            Send(new SceneObjectReplication { m_objectId = 99, m_properties = H("state", 0) });

            // Sorted before comparing so the check does not depend on the order the Hashtable
            // yields its keys.
            Assert.Equal(new[] { "roundTime 90", "state 1" }, changed.OrderBy(c => c));
            Assert.Equal((false, true), (On(rules.m_canvas.m_statePrebattle), On(rules.m_canvas.m_inGameGui)));
            // Team 1 is the local player's team, so the point takes the capture progress and shows
            // its friend mark instead of the initial one.
            Assert.Equal((0.5f, true, false), (point.captureProgress, On(marks[1]), On(marks[0])));
        }

        // A point shows the state it got before the own avatar existed once the avatar spawns
        [Fact]
        public void DominationPoint_SetBeforeSpawn_ShowsStateWhenAvatarSpawns()
        {
            var (point, marks) = Point(2);
            // What a replication before the spawn leaves: the field set, the marks untouched.
            point.teamId = 5;
            StartSession();
            // Team 5 is not the own avatar's team, so once the avatar spawns the point shows its
            // enemy mark and hides the initial and friend marks.
            Assert.Equal((false, false, true), (On(marks[0]), On(marks[1]), On(marks[2])));
        }

        [Fact]
        public void BattleUi_FollowsRulesStateConnectionHpAndPing()
        {
            GameRules rules = StartBattle();
            BattleUi ui = rules.m_canvas;
            Assert.Equal((true, true, false), (On(ui.m_gameControlls), On(ui.m_statePrebattle), On(ui.m_inGameGui)));
            Object.FindObjectOfType<SceneRules>().SetProperty("state", 1);
            // State 1 hides the prebattle panel and shows the in-game HUD.
            Assert.Equal((false, true), (On(ui.m_statePrebattle), On(ui.m_inGameGui)));

            Props(rules.LocalPlayer.Item.Id, "hp", 200);
            Host.Frame();
            // Losing hp shows the blood overlay, which is gone after 100 frames.
            Assert.True(On(ui.m_blood));
            Host.RunFrames(100);
            Assert.False(On(ui.m_blood));
            // The local server answers with no delay, so the ping reads 0 ms.
            Assert.StartsWith("Ping: 0ms | fps:", ui.m_textPing.text);

            // No reply comes to 25 moves: the player stops and the HUD shows the network problem.
            for (int i = 0; i < 4; i++)
            {
                // LostMoveFrame has no public setter, so it is set by reflection before each of
                // four frames.
                typeof(NetGame).GetProperty("LostMoveFrame").SetValue(Game.Instance.NetGame, 25);
                Host.Frame();
            }
            Assert.True(On(ui.m_networkProblems));

            Game.Instance.NetGame.OnStatusChanged(StatusCode.Disconnect);
            // A Disconnect status opens the connection-lost dialog, and pressing exit loads the
            // Start scene.
            Assert.True(On(ui.m_connectionLostDlg));
            ui.OnPressGameExit();
            Assert.Equal("Start", Application.loadedLevelName);
        }

        [Fact]
        public void RulesInfoViewsAndScoreProgress_FollowTimerAndScores()
        {
            GameRules rules = StartBattle();
            BattleUi ui = rules.m_canvas;
            var sceneRules = Scene<ScoreRules>(1);
            // maxscore 10 sets the scale of the progress bars: score 3 gives 0.3 and 5 gives 0.5.
            sceneRules.maxscore = 10;
            Props(rules.LocalPlayer.Item.Id, "team", 1);
            ui.SetTeamScores(3, 1);
            var eg = Build<UI.Battle.EnergyGrab.RulesInfoView>();
            var tdm = Build<UI.Battle.TeamDM.RulesInfoView>();
            eg.m_owner = tdm.m_owner = ui;
            var progress = new[] { Build<TeamScoreProgressView>(), Build<TeamScoreProgressView>() };
            // The first bar is the friend one; with the local player on team 1 it follows score1.
            progress[0].m_isFriend = true;
            Host.Frame();
            Assert.Equal(("3", "1"), (Txt(tdm.m_myScore), Txt(eg.m_enamyScore)));

            ui.SetTeamScores(4, 2);
            Event(1, 1, H("timer", 75));
            // 75 seconds are shown as "1:15", while below a minute the time is shown as plain
            // seconds, as 8 shows.
            Assert.Equal(("4", "1:15", "4", "1:15"), (Txt(eg.m_myScore), eg.m_roundTime.text, Txt(tdm.m_myScore), tdm.m_roundTime.text));
            Event(1, 1, H("timer", 8));
            Assert.Equal(("8", "8"), (eg.m_roundTime.text, tdm.m_roundTime.text));

            sceneRules.SetProperty("score1", 3);
            sceneRules.SetProperty("score2", 5);
            Assert.Equal(("3", 0.3f, "5", 0.5f), (progress[0].m_cout.text, progress[0].m_progress.fillAmount, progress[1].m_cout.text, progress[1].m_progress.fillAmount));
        }

        [Fact]
        public void GameFinalDlg_ListsTeamsAndExitShowsAdEndsGameForHangar()
        {
            Player me = EnergyGrabMode().LocalPlayer;
            Props(me.Item.Id, "accId", 7, "team", 2, "name", "Me");
            ForeignPlayer foe = AddForeign(500);
            Send(new GameEnd { m_winnerTeamId = 2, m_results = new List<PlayerGameResult> {
                new PlayerGameResult { m_accountId = 7, m_kills = 1, m_death = 2, m_golds = 30, m_xp = 40 },
                new PlayerGameResult { m_accountId = 500, m_kills = 5 } } });

            var dlg = Object.FindObjectOfType<GameFinalDlg>();
            var mine = dlg.m_myTeamList.GetComponentsInChildren<TeamListElement>().Single();
            Assert.Equal(("Me", "1", "2", "30", "40", true), (mine.m_name.text, mine.m_kills.text, mine.m_death.text, mine.m_golds.text, mine.m_xp.text, On(mine.m_selected)));
            Assert.Equal("Foe", dlg.m_enamyTeamList.GetComponentsInChildren<TeamListElement>().Single().m_name.text);
            // Winner team 2 is the local player's team, so the victory banner shows and the defeat
            // one stays hidden.
            Assert.Equal((true, false), (On(dlg.m_victory), On(dlg.m_defeat)));
            // Team podium: losers from the second half of the pivots.
            Assert.Same(Object.FindObjectOfType<FinalPos>().m_positions[5], foe.transform.parent);

            dlg.m_exit.onClick.Invoke();
            Assert.Contains("Ads: no ad available", m_log.ToString());
            // Exit logs that no ad is available, marks the game ended and loads the hangar scene.
            Assert.Equal((true, "MechAngar"), (Game.Instance.IsEnd, Application.loadedLevelName));
        }

        [Fact]
        public void LocalPlayerWeaponSlot_ShowsAmmoReloadFiresOnceAndDrops()
        {
            Player me = StartSession();
            var slots = new[] { Build<LocalPlayerWeaponSlot>(), Build<LocalPlayerWeaponSlot>() };
            // The second slot watches the melee slot, which the local player has no weapon in.
            slots[1].m_weaponSlotType = StaticData.EWeaponSlotType.MELEE;
            Host.Frame();
            var gun = me.WeaponControllers[0];
            Assert.Equal((gun.m_icon, Color.white, 1f, true), (slots[0].m_icon.sprite, slots[0].m_icon.color, slots[0].m_canvasGroup.alpha, On(slots[0].m_dropWeapon)));
            Assert.Equal(gun.BaseWeapon.CurrBulletsCount + "/" + gun.BaseWeapon.StorageBulletsCount, slots[0].m_bulletsCount.text);
            // No melee weapon: the slot is dimmed.
            Assert.Equal((0.5f, Color.black, "", false), (slots[1].m_canvasGroup.alpha, slots[1].m_icon.color, slots[1].m_bulletsCount.text, On(slots[1].m_dropWeapon)));

            slots[0].OnActivate();
            // Activating the slot fires the gun exactly once.
            Assert.Equal(1, gun.ShootCount);
            // Dimmed while cooling down, bright again once it can fire.
            Host.Frame();
            Assert.Equal(0.5f, slots[0].m_canvasGroup.alpha);
            Host.RunFrames(25);
            Assert.Equal(1f, slots[0].m_canvasGroup.alpha);
            Send(new ItemWeaponChangeState(me.Item.Id, 0, (byte)EWeaponState.RELOAD, 0));
            Host.RunFrames(25);
            // Twenty-five frames are 0.5 s here: after that much of the reload the cooldown bar is
            // at 1 - 0.5 / ReloadTime.
            Assert.Equal(1f - 0.5f / gun.BaseWeapon.ReloadTime, slots[0].m_cooldown.fillAmount, 2);
            slots[0].DropWeapon();
            // Dropping only queues the drop request for the server; Queued shows it among the
            // outgoing operations.
            Assert.Contains(EType.Cl2Sv_DropWeapon, Queued());

            // The same weapon out of ammo, then given ammo again, is shown again.
            Send(new ItemChangeWeaponInSlot(me.Item.Id, 0, new ItemEquipmentSlotInfo { m_count = 1, m_weaponId = 57, m_params = new ItemEquipmentWeaponParams { m_armoredBullets = 3 }, m_upgrades = new ItemEquipmentSlotUpgrades() }));
            Host.Frame();
            Send(new Sv2Cl_WeaponChangeBulletsCount(me.Item.Id, 0, 0));
            Host.Frame();
            // With its bullet count at 0 the weapon's icon turns black and its drop button hides;
            // ammo restores both.
            Assert.Equal((Color.black, false), (slots[0].m_icon.color, On(slots[0].m_dropWeapon)));
            Send(new Sv2Cl_WeaponChangeBulletsCount(me.Item.Id, 0, 3));
            Host.Frame();
            Assert.Equal((Color.white, true), (slots[0].m_icon.color, On(slots[0].m_dropWeapon)));
        }

        [Fact]
        public void ObjectLable_OfForeignPlayer_ShowsHpEnergyEmojiAndFollowsAnchor()
        {
            StartSession();
            ForeignPlayer foe = AddForeign(500);
            ObjectLable lable = Game.Instance.Rules.m_lablesRoot.GetComponentsInChildren<ObjectLable>().Single(l => l.m_name.text == "Foe");
            Assert.Equal(("300", 0.75f), (lable.m_hpValue.text, lable.m_hpProgress.fillAmount));
            Props(500, "hp", 100, "energy", 3);
            // New hp 100 of 400 moves the main bar to 0.25 at once, while the old-hp bar stays at
            // 1 and only catches up over the next frames.
            Assert.Equal(("100", 0.25f, 1f), (lable.m_hpValue.text, lable.m_hpProgress.fillAmount, lable.m_OldHpProgress.fillAmount));
            Assert.Equal(("3", true), (lable.m_energyValue.text, On(lable.m_energyView)));
            Host.RunFrames(120);
            Assert.Equal(0.25f, lable.m_OldHpProgress.fillAmount);
            // The label sits at the active camera's screen projection of the foe's label anchor.
            Assert.Equal(Player.ActiveCamera.WorldToScreenPoint(foe.m_lableAnchore.position), lable.transform.position);

            // Only emojis of the factory visible to enemies show on an enemy's label, for 4 s.
            foreach (string tag in new[] { "angry", "missing" })
            {
                // Neither tag may open the emoji cloud on an enemy's label; "smile" does.
                Send(new Sv2Cl_ShowEmoji { m_itemId = 500, m_emoji = tag });
                Assert.False(On(lable.m_emojiCloud));
            }
            Send(new Sv2Cl_ShowEmoji { m_itemId = 500, m_emoji = "smile" });
            Assert.True(On(lable.m_emojiCloud));
            Host.RunFrames(205);
            Assert.False(On(lable.m_emojiCloud));

            Object.Destroy(foe.gameObject);
            Host.RunFrames(2);
            // Unity's overloaded equality reports a destroyed component as null, so this shows the
            // label was destroyed along with the foe.
            Assert.True(lable == null);
        }

        [Fact]
        public void SuperJoystickXpAndHitText_ShowPowerRewardsAndDamage()
        {
            GameRules rules = StartBattle();
            var super = Build<SuperJoystickView>();
            var xp = rules.m_canvas.GetComponentsInChildren<XpInfoView>().Single();
            Host.Frame();
            foreach (int power in new[] { 40, 100 })
            {
                Props(rules.LocalPlayer.Item.Id, "sprpwr", power);
                Host.Frame();
                // Super power 40 fills 0.4 of the bar; only 100 starts the active animation.
                Assert.Equal((power / 100f, power == 100), (super.m_progress.fillAmount, On(super.m_activeAnim)));
            }

            // Rewards are totals: the popup shows the gain since the last shown one.
            AddForeign(500);
            Send(new Sv2Cl_DamageInfo { casterId = 500, rewardXp = 100 });
            // A reward for another caster is ignored, and the popup stays hidden.
            Assert.False(On(xp.m_text));
            Send(new Sv2Cl_DamageInfo { casterId = rules.LocalPlayer.Item.Id, rewardXp = 100, rewardGold = 10 });
            Assert.Equal(("+100 xp, +10 gold", 1f, true), (Txt(xp.m_effect), xp.m_bg.alpha, On(xp.m_text)));
            Host.RunFrames(160);
            Assert.Equal((0f, false), (xp.m_bg.alpha, On(xp.m_text)));
            xp.ShowDamageInfo(new Sv2Cl_DamageInfo { rewardXp = 150, rewardGold = 10 });
            // The totals go from 100 xp and 10 gold to 150 and 10: the popup shows +50 xp, and the
            // unchanged gold is left out.
            Assert.Equal("+50 xp", Txt(xp.m_effect));
            Host.RunFrames(160);
            xp.ShowDamageInfo(new Sv2Cl_DamageInfo { rewardXp = 151, rewardGold = 11 });
            Assert.Equal("+1 xp, +1 gold", Txt(xp.m_effect));

            // Hit texts come from the UI pool and are parented to the damage view canvas.
            var hit = (HitText)Factory.Instance.UiPool.Instantiate(rules.m_canvas.m_hitPrefab);
            Assert.Same(rules.m_canvas.m_damageViewCanvas.transform, hit.transform.parent);
            hit.SetText(Vector3.zero, "-25");
            hit.m_text.color = Color.red;
            Assert.Equal(("-25", true), (hit.m_text.text, hit.m_animation.isPlaying));
            hit.SetNoUse();
            // SetNoUse stops the animation and resets the text colour to white for the next use.
            Assert.Equal((false, Color.white), (hit.m_animation.isPlaying, hit.m_text.color));
        }

        [Fact]
        public void EmojiDlg_ItemPressed_SendsEmojiClosesAndLocksFourSeconds()
        {
            StartSession();
            var dlg = Build<EmojiDlg>();
            dlg.m_openBtnColor = Color.green;
            dlg.m_lockBtnColor = Color.red;
            var item = Add<Button>("Smile", dlg.m_dialogView).gameObject.AddComponent<EmojiItemView>();
            Host.Frame();
            Assert.False(On(dlg.m_dialogView));
            dlg.OnPressOpenDlg();
            Assert.Equal((true, Color.green), (On(dlg.m_dialogView), dlg.m_btnImage.color));
            Host.Frame();

            item.GetComponent<Button>().onClick.Invoke();
            // Pressing an emoji item queues the emoji message for the server, closes the dialog
            // and turns the open button to the lock colour.
            Assert.Contains(EType.Cl2Sv_SendEmojiMessage, Queued());
            Assert.Equal((false, Color.red), (On(dlg.m_dialogView), dlg.m_btnImage.color));
            dlg.OnPressOpenDlg();
            // While locked, pressing open leaves the dialog closed; after 201 frames, more than 4
            // s, it opens again.
            Assert.False(On(dlg.m_dialogView));
            Host.RunFrames(201);
            dlg.OnPressOpenDlg();
            Assert.True(On(dlg.m_dialogView));
        }

        [Fact]
        public void Radar_TurnsAndMovesMapUnderPlayerAndSizesZones()
        {
            Player me = StartSession();
            var zone = Scene<GameZone>(2);
            (zone.radius, zone.centerX, zone.targetRadius, zone.targetCenterX, zone.targetCenterY) = (50, 100, 10, 90, 20);
            var radar = Build<Radar>();
            // Five frames of horizontal input turn the player, then 35 frames without input let it
            // settle.
            Input.SetAxis("Horizontal", 1f);
            Host.RunFrames(5);
            Input.SetAxis("Horizontal", 0f);
            Host.RunFrames(35);

            // The player turned to +x (yaw 90); map units are 1.24 world units, offset 100 in x.
            Vector3 p = me.transform.position;
            Quaternion turn = Quaternion.Euler(0, 0, 90);
            Near(turn * Vector3.right, radar.m_view.transform.rotation * Vector3.right);
            Near(turn * new Vector3(-p.x * 1.24f + 100f, -p.z * 1.24f, 0), radar.m_view.transform.localPosition);
            // The safe zone's size is its target diameter 2 × 10 × 1.24 = 24.8, and its y is the
            // target centre 20 × 1.24 = 24.8.
            Near(new Vector3(11.6f, 24.8f, 24.8f), radar.m_safeZone.localPosition + radar.m_safeZone.sizeDelta.x * Vector3.forward);
            // The death zone's size is its diameter 2 × 50 × 1.24 = 124.
            Near(new Vector3(24f, 0, 124f), radar.m_deathZone.localPosition + radar.m_deathZone.sizeDelta.x * Vector3.forward);
        }

        private static void Near(Vector3 expected, Vector3 actual)
        {
            Assert.True(Vector3.Distance(expected, actual) < 0.01f, expected + " != " + actual);
        }

        [Fact]
        public void TacticsCameraSwitcher_SwitchesToOverviewAndBack()
        {
            // The render quality is set before the frame, so CameraQualityCheck sees quality 2
            // when it starts.
            PlayerPrefs.SetInt(GameSettings.PlayerPrefs_RenderQuality, 2);
            var switcher = Add<TacticsCameraSwitcher>("Camera");
            var cam = switcher.gameObject.AddComponent<Camera>();
            var quality = switcher.gameObject.AddComponent<CameraQualityCheck>();
            quality.m_projector = Add<Transform>("Projector", switcher.transform);
            Host.Frame();

            switcher.SwitchMode();
            // The overview camera uses an orthographic size of 38 with the projector off;
            // switching back restores size 31 with a near plane of -5 and the projector on.
            Assert.Equal((38f, 75f, false), (cam.orthographicSize, cam.farClipPlane, On(quality.m_projector)));
            switcher.SwitchMode();
            Assert.Equal((31f, -5f, 75f, true), (cam.orthographicSize, cam.nearClipPlane, cam.farClipPlane, On(quality.m_projector)));
        }
    }
}
