/*
 * Drives the battle HUD for the local player. Start hooks it into the Game singleton's connection,
 * death, rules-state and end-of-game events, and OnDestroy removes those same Game handlers.
 * Panels move from pre-battle to in-game to the final dialog; the switch comes either from the
 * rules "state" property or from round timer updates pushed in from outside. Each frame, Update
 * compares the local player's health with the last value seen, to flash a blood overlay, and
 * mirrors the movement controller's network-problem flag. A coroutine refreshes the ping readout
 * and keeps ping statistics, which go to analytics when the game ends. Obsolete-API warnings are
 * turned off for the file, which loads scenes through Application.LoadLevel.
 */
#pragma warning disable 618
namespace UI.Battle {
    #region Using Directives



    using System.Collections;
    using System.Collections.Generic;
    using Core;
    using EntryPoint;
    using LevelObjects;
    using MMO.Client.Unity;
    using MMO.Client.Unity.World.Objects;
    using MMO.Client.Unity.World.Rules;
    using MMO.Common;
    using MMO.Common.NetData;
    using UnityEngine;
    using UnityEngine.Analytics;
    using UnityEngine.UI;
    using Utils;
    using Random = System.Random;

    #endregion

    public class BattleUi : MonoBehaviour {
        #region Constants And Readonly Fields





        #endregion

        #region Static Fields And Constants



        #endregion

        #region Fields

        public GameFinalDlg m_finalDlgPref;
        public Text m_textPing;
        public Transform m_gameControlls;
        public Transform m_inGameGui;
        public Image m_blood;
        public Transform m_attackButton;
        public Transform m_connectionLostDlg;
        public Canvas m_damageViewCanvas;
        public HitText m_hitPrefab;
        public Transform m_networkProblems;
        public Transform m_lablesRoot;
        public Transform m_statePrebattle;
        public Text m_prebattleTimer;


        private float m_fStartBattleTime;
        /// <summary>
        /// Smoothed ping kept by UpdatePingTime as a running average that moves a tenth of the way
        /// toward each sample; sent to analytics at game end together with m_iMaxPing.
        /// </summary>
        private int m_iAccumPing;
        private int m_iMaxPing;
        private int m_iAccumFps;
        private int m_iMinFps;
        /// <summary>
        /// Last health progress value seen by Update; it starts at 1, so the first reading below
        /// 0.99 triggers the blood flash.
        /// </summary>
        private float m_oldPlayerHp = 1;
        /// <summary>
        /// Handle of the running blood fade, kept so that a new hit can stop it and restart the
        /// fade at full opacity.
        /// </summary>
        private Coroutine m_animBlood = null;

        /// <summary>
        /// The local player's entry from the end-of-game list, passed to analytics.
        /// </summary>
        private PlayerInfo m_gameResult;

        /// <summary>
        /// Fired by SetRoundTimer with the time value from the server; mode views such as
        /// RulesInfoView subscribe here.
        /// </summary>
        public System.Action<int> onTimer;
        /// <summary>
        /// Fired by SetTeamScores with (my team, enemy team) after the score properties below have
        /// been updated.
        /// </summary>
        public System.Action<int, int> onChangeScore;

        #endregion

        #region Properties

        public int EnemyTeamScore { get; private set; }


        public int MyTeamScore { get; private set; }

        private void Start() {
            AppEntry.Instance.EnableSound = false;
            // Both phase panels start hidden; OnLocalPlayerConnected shows the pre-battle panel,
            // and later the rules state or the round timer swaps in the in-game GUI.
            m_inGameGui.gameObject.SetActive(false);
            m_statePrebattle.gameObject.SetActive(false);
            this.m_fStartBattleTime = Time.time;

            Utils.Analytics.AnalyticsManager.Instance.SetCurrentScreen("Battle", "Battle:MAIN");

            Application.targetFrameRate = 60;

            Game.Instance.OnGameEndResult += this.OnGameEndResult;
            Game.Instance.OnLocalPlayerDeath += OnLocalPlayerDeath; 
            Game.Instance.OnConnectPlayer += OnConnectPlayer;
            Game.Instance.onGameRulesPropertyChanged += OnGameRulesPropertyChanged;
            StartCoroutine(this.UpdatePingTime());

            UnityEngine.Analytics.Analytics.CustomEvent("BattleStart", new Dictionary<string, object> { {"ping", Game.Instance.NetGame.PingTime} });

            Game.Instance.WaitPlayerConnected(this.OnLocalPlayerConnected);
            Game.Instance.OnConnectingResult += OnConnectingResult;
            
            

            // Hit texts taken from the UI pool are parented to the damage canvas, and 20 of them
            // are created up front.
            Factory.Instance.UiPool.ParentObj = this.m_damageViewCanvas.transform;
            Factory.Instance.UiPool.ReservePool(m_hitPrefab, 20);
        }

        /// <summary>
        /// Only a failed connection is handled: the disconnect is logged with the last server and
        /// the connection-lost dialog is shown. A success does nothing here.
        /// </summary>
        private void OnConnectingResult(bool connect) {
            if (!connect) {
                Utils.Analytics.AnalyticsManager.Instance.OnDisconnectFromBattle(Game.Instance.NetGame.LastServer);
                this.m_connectionLostDlg.gameObject.SetActive(true);
            }
        }

        public void OnPressGameExit() {
            Application.LoadLevel("Start");
            if(Reseption.RcClient.Instance != null) {
                Reseption.RcClient.Instance.Disconnect();
            }
        }

        /// <summary>
        /// Hooks the local player's property changes, then shows the controls and the pre-battle
        /// panel.
        /// </summary>
        private void OnLocalPlayerConnected(Item localPlayer) {
            localPlayer.PropertyChanged += Item_LocalPlayetPropChanged;
            this.m_gameControlls.gameObject.SetActive(true);
            m_statePrebattle.gameObject.SetActive(true);
        }

        public void OnCreatePlayer(Player pl) {
            pl.onChangeActiveWeapon += OnLPChangeActiveWeapon;
        }

        private void Item_LocalPlayetPropChanged(Item item, string property, object value) {
        }

        private void OnLPChangeActiveWeapon() {
        }

        private void Update() {
            // U hides this whole object. Because Update stops running on an inactive object,
            // nothing in this method can turn it back on.
            if (Input.GetKeyDown(KeyCode.U)) {
                this.gameObject.SetActive(false);
            }

            if (Game.Instance.Rules != null && Game.Instance.Rules.LocalPlayer != null) {
                // A drop of more than 0.01 counts as a hit. For example, 0.80 to 0.75 records 0.75
                // and restarts the flash, while 0.80 to 0.795 is ignored and the old value is
                // kept, so several tiny drops add up until together they pass 0.01.
                if ((m_oldPlayerHp - Game.Instance.Rules.LocalPlayer.HpProgress) > 0.01f) {
                    m_oldPlayerHp = Game.Instance.Rules.LocalPlayer.HpProgress;
                    m_blood.gameObject.SetActive(true);
                    // Stopping the previous fade first keeps two coroutines from writing the
                    // overlay alpha at the same time.
                    if(m_animBlood != null) {
                        StopCoroutine(m_animBlood);
                    }
                    m_animBlood = StartCoroutine(AnimBlood());
                } else if (Game.Instance.Rules.LocalPlayer.HpProgress > m_oldPlayerHp) {
                    m_oldPlayerHp = Game.Instance.Rules.LocalPlayer.HpProgress;
                }

                if (Game.Instance.Rules.LocalPlayer.MovementCtrl.NetworkProblems) {
                    m_networkProblems.gameObject.SetActive(true);
                } else {
                    m_networkProblems.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Sets the overlay alpha to 1, then every 0.05 s lowers it by 0.05 and hides the overlay
        /// once alpha goes below zero: about twenty steps, or roughly one second. The overlay's RGB
        /// is left unchanged.
        /// </summary>
        IEnumerator AnimBlood() {
            float alpha = 1f;
            m_blood.color = new Color(m_blood.color.r, m_blood.color.g, m_blood.color.b, alpha);
            while (true) {
                yield return new WaitForSeconds(0.05f);
                alpha -= 0.05f;
                if (alpha < 0.0f) {
                    m_blood.gameObject.SetActive(false);
                    break;
                }
                m_blood.color = new Color(m_blood.color.r, m_blood.color.g, m_blood.color.b, alpha);
                m_blood.gameObject.SetActive(true);
            }
        }

        private void OnLocalPlayerDeath() {
        }

        /// <summary>
        /// Opens the Google Play Games capture overlay for file recording. The support check is
        /// synchronous, availability comes back in a callback, and the overlay opens only on a
        /// success status with capture available; every other outcome is only logged.
        /// </summary>
        public void StartVideoRecord() {
            if (GooglePlayGames.PlayGamesPlatform.Instance.Video.IsCaptureSupported()) {
                GooglePlayGames.PlayGamesPlatform.Instance.Video.IsCaptureAvailable(
                    GooglePlayGames.BasicApi.VideoCaptureMode.File,
                    (status, isAvailable) => {
                        bool succeed = GooglePlayGames.BasicApi.CommonTypesUtil.StatusIsSuccess(status);
                        if (succeed) {
                            if (isAvailable) {
                                GooglePlayGames.PlayGamesPlatform.Instance.Video.ShowCaptureOverlay();
                            } else {
                                Debug.Log("Video capture is unavailable. " +
                                    "Is the overlay already open?");
                            }
                        } else {
                            Debug.Log("Error: " + status.ToString());
                        }
                    }
                );
            }
        }

        /// <summary>
        /// Removes the same Game subscriptions that Start added, so the Game singleton does not
        /// call into a destroyed HUD.
        /// </summary>
        private void OnDestroy() {
            Game.Instance.OnConnectingResult -= OnConnectingResult;
            Game.Instance.OnConnectPlayer -= OnConnectPlayer;
            Game.Instance.OnLocalPlayerDeath -= OnLocalPlayerDeath;
            Game.Instance.OnGameEndResult -= this.OnGameEndResult;
            Game.Instance.onGameRulesPropertyChanged -= OnGameRulesPropertyChanged;
        }

        /// <summary>
        /// Rules state 0 means pre-battle and 1 means in-game; any other value or property name
        /// leaves the panels as they are. The value is unboxed straight to int, so it must arrive
        /// as a boxed int.
        /// </summary>
        void OnGameRulesPropertyChanged(string name, object value) {
            if(name == "state") {
                int newState = (int)value;

                if(newState == 0) {
                    m_statePrebattle.gameObject.SetActive(true);
                } else if(newState == 1) {
                    m_statePrebattle.gameObject.SetActive(false);
                    m_inGameGui.gameObject.SetActive(true);
                }
            }
        }

        private void OnConnectPlayer(Item item) { 
        }

        IEnumerator UpdateFrameTime() {
            this.m_iAccumFps = (int)(1.0f / Time.deltaTime);
            this.m_iMinFps = m_iAccumFps;

            while (true) {
                yield return new WaitForSeconds(0.5f);

                int iFps = (int)(1.0f / Time.deltaTime);

                m_iAccumFps += iFps;

                if (iFps < m_iMinFps) {
                    m_iMinFps = iFps;
                }
            }
        }

        /// <summary>
        /// Every half second, refreshes the ping and fps label and updates the ping statistics; fps
        /// comes from the latest frame's deltaTime only.
        /// </summary>
        IEnumerator UpdatePingTime() {
            this.m_iMaxPing = Game.Instance.NetGame.PingTime;
            this.m_iAccumPing = 0;
            while (true) {
                yield return new WaitForSeconds(0.5f);

                m_textPing.text = "Ping: " + Game.Instance.NetGame.PingTime + "ms | fps:"
                    + (int)(1.0f / Time.deltaTime);


                // Integer averaging: from 0 with a steady 100 ms ping it goes 10, 19, 27 and
                // onward, stalling at 91, because any difference under 10 truncates to zero.
                this.m_iAccumPing += (Game.Instance.NetGame.PingTime - m_iAccumPing) / 10;
                if (Game.Instance.NetGame.PingTime > this.m_iMaxPing)
                    this.m_iMaxPing = Game.Instance.NetGame.PingTime;
            }
        }

        public void DumpStats() {
        }

        /// <summary>
        /// Forwards the server time to onTimer subscribers and shows it on the pre-battle countdown
        /// while the rules state is 0. The first time it sees a non-zero state with the in-game GUI
        /// inactive, it also switches panels, whether or not OnGameRulesPropertyChanged has already
        /// done so.
        /// </summary>
        public void SetRoundTimer(int timeFromSv) {
            if(onTimer != null) {
                onTimer(timeFromSv);
            }

            if(NetGame.Instance.Scene.RulesImpl.state == 0) {
                m_prebattleTimer.text = timeFromSv.ToString();
            }

            if(!m_inGameGui.gameObject.activeInHierarchy && NetGame.Instance.Scene.RulesImpl.state != 0) {
                m_statePrebattle.gameObject.SetActive(false);
                m_inGameGui.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Scores are stored before notifying, so a view that subscribes later can read MyTeamScore
        /// and EnemyTeamScore for its first display.
        /// </summary>
        public void SetTeamScores(int myScore, int enemyScore) {
            this.MyTeamScore = myScore;
            this.EnemyTeamScore = enemyScore;

            if(onChangeScore != null) {
                onChangeScore(myScore, enemyScore);
            }
        }

        /// <summary>
        /// Only damage dealt by the local player reaches the XP view, and a null caster is ignored.
        /// GetComponentInChildren returns the first XpInfoView found under this HUD.
        /// </summary>
        public void OnPlayerDamageInfo(Item caster, Sv2Cl_DamageInfo data) {
            if (caster == null)
                return;

            if (caster.Id == Game.Instance.Rules.LocalPlayer.Item.Id) {
                GetComponentInChildren<XpInfoView>().ShowDamageInfo(data);
            }
        }

        /// <summary>
        /// Formats seconds as m:ss, or as h:mm:ss from one hour up: 5 gives "0:05", 65 gives
        /// "1:05", 600 gives "10:00" and 3725 gives "1:02:05". Minutes are zero-padded only when
        /// hours are shown; seconds always get two digits.
        /// </summary>
        public static string Time2Str(int iTime) {
            int s = 0;
            int m = 0;
            int h = 0;

            int t = iTime;

            if (t >= 3600) {
                h = t / 3600;
                t %= 3600;
            }

            if (t >= 60) {
                m = t / 60;
                t %= 60;
            }

            s = t;

            string str = string.Empty;
            if (h > 0) {
                str = h.ToString() + ":";
            }
            if (m < 10 && h > 0) {
                str += "0" + m.ToString() + ":";
            } else {
                str += m.ToString() + ":";
            }

            if (s < 10 && (m > 0 || h > 0)) {
                str += "0" + s.ToString();
            } else {
                if (s < 10) {
                    str += "0" + s.ToString();
                } else {
                    str += s.ToString();
                }
            }

            return str;
        }

        /// <summary>
        /// Picks the local player's entry by matching AvatarId with the local item Id; the last
        /// match wins, and with no match the field keeps its earlier value. It then hides the
        /// battle GUI and controls and opens the final dialog with the full list.
        /// </summary>
        private void OnGameEndResult(int iWinnerTeam, List<PlayerInfo> arInfo) {
            this.DumpStats();

            foreach(PlayerInfo info in arInfo) {
                if(info.AvatarId == Game.Instance.Rules.LocalPlayer.Item.Id) {
                    m_gameResult = info;
                }
            }

            this.m_inGameGui.gameObject.SetActive(false);
            this.m_gameControlls.gameObject.SetActive(false);
            // Parenting with worldPositionStays false makes the dialog take this HUD's layout
            // rather than keep the prefab's world placement.
            GameFinalDlg dlg = Instantiate<GameFinalDlg>(m_finalDlgPref);
            dlg.transform.SetParent(transform, false);
            dlg.Init(iWinnerTeam, arInfo);

            // Sends the match result along with the peak and smoothed ping gathered by
            // UpdatePingTime.
            Utils.Analytics.AnalyticsManager.Instance.OnBattleEnd(m_gameResult, m_iMaxPing, m_iAccumPing);

            // Resets the sprint, jump, attack and move joystick values to zero now that the
            // controls are hidden.
            Utils.Joystick.Joystick.SetValue("sprint", Vector4.zero);
            Utils.Joystick.Joystick.SetValue("jump", Vector4.zero);
            Utils.Joystick.Joystick.SetValue("attack", Vector4.zero);
            Utils.Joystick.Joystick.SetValue("move", Vector4.zero);

            m_lablesRoot.gameObject.SetActive(false);
        }
        #endregion
    }
}
