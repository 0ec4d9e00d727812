/*
 * Builds the end-of-game scoreboard. Init fills the own-team and enemy-team lists with one row per
 * player and shows victory or defeat when the mode has an enemy team. It also wires the exit
 * button, which shows an ad, ends the game and loads the MechAngar scene. BattleUi calls Init
 * right after instantiating the dialog.
 */
namespace UI.Battle {
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using Utils;
    using UnityEngine.Events;
    using UnityEngine.UI;
    using MMO.Client.Unity.World.Rules;
    using Core;

    public class GameFinalDlg : MonoBehaviour {
        public Transform m_myTeamList;
        public Transform m_enamyTeamList;
        public TeamListElement m_teamListElementPref;
        public Button m_exit;
        public Transform m_enamyTeam;
        public Transform m_victory;
        public Transform m_defeat;

        List<PlayerInfo> m_arInfo;

		#region Public Methods and Operators

        public void Init(int iWinnerTeam, List<PlayerInfo> info) {
            m_arInfo = info;

            int myId = Core.Game.Instance.NetGame.Avatar.Id;
            {
                // Subtracting kills from a constant sorts players by kills, highest first; OrderBy
                // is stable, so tied players keep the list's order.
                foreach (PlayerInfo playerInfo in info.OrderBy(k => (1000000 - k.Kills))) {
                    MMO.Client.Unity.Item it = null;
                    // Avatars known locally as AI users get no row, while players whose item
                    // cannot be found are still listed.
                    if (Core.Game.Instance.NetGame.TryGetItem(MMO.Common.EItemType.Avatar, playerInfo.AvatarId, out it) && it != null && it.IsAiUser) {
                        continue;
                    }

                    var element = Instantiate<TeamListElement>(m_teamListElementPref);

                    // When the mode has no enemy team, everyone goes into the own-team list.
                    if (Game.Instance.NetGame.Avatar.Team == playerInfo.Team || !Game.Instance.Rules.HaveEnamyTeam) {
                        element.transform.SetParent(m_myTeamList, false);
                    } else {
                        element.transform.SetParent(m_enamyTeamList, false);
                    }

                    // The flag marks the local player's own row.
                    element.Init(playerInfo, myId == playerInfo.AvatarId);

                }
            }
            
            this.m_exit.onClick.AddListener(this.OnExit);

            m_victory.gameObject.SetActive(false);
            m_defeat.gameObject.SetActive(false);
            if (Game.Instance.Rules.HaveEnamyTeam) {
                if (Game.Instance.NetGame.Avatar.Team == iWinnerTeam) {
                    m_victory.gameObject.SetActive(true);
                } else {
                    m_defeat.gameObject.SetActive(true);
                }
            }
            this.m_enamyTeam.gameObject.SetActive(Game.Instance.Rules.HaveEnamyTeam);
        }

        #endregion

        #region Methods

        void Start() {
        }

        /// <summary>
        /// Removes the exit listener that Init added.
        /// </summary>
        void OnDestroy() {
            this.m_exit.onClick.RemoveAllListeners();
        }

        void OnExit() {
            AdsManager.Instance.Show();
            Game.Instance.EndGame();
            Application.LoadLevel("MechAngar");
        }

        #endregion
    }
}
