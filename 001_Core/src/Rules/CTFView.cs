/*
 * Runs the two-flag team mode on the client: it creates a label view for each team flag and moves
 * each flag's model as the flag changes hands. When a flag is attached to a carrier, its model is
 * parented to the carrier's Slot1 weapon slot. When its state changes to anything but Free, the
 * model is unparented into the scene root. Score events are shown with the local player's team
 * first.
 */
using System.Collections;
using Core;
using MMO.Client.Unity;
using MMO.Client.Unity.Items;
using Core.Weapon;
using MMO.Client.Unity.World;
using UnityEngine;

namespace Rules
{
    public class CTFView : GameRules
    {
        public MMO.Client.Unity.World.Objects.TeamFlag m_flagTeam1;
        public MMO.Client.Unity.World.Objects.TeamFlag m_flagTeam2;

        public UI.Battle.CTF.TeamFlagView m_flagViewPref;

        public override bool HaveEnamyTeam
        {
            get { return true; }
        }

        protected override void Init()
        {
            base.Init();

            // Each lambda captures its own flag, so one pair of handlers serves both teams.
            m_flagTeam1.onAttachToItem += (obj) => { OnAttachToItem(obj, m_flagTeam1); };
            m_flagTeam2.onAttachToItem += (obj) => { OnAttachToItem(obj, m_flagTeam2); };

            m_flagTeam1.onChangeState += () => { OnChangeState(m_flagTeam1); };
            m_flagTeam2.onChangeState += () => { OnChangeState(m_flagTeam2); };

            UI.Battle.CTF.TeamFlagView view = GameObject.Instantiate(m_flagViewPref, m_lablesRoot.transform);
            view.Init(m_flagTeam1);

            view = GameObject.Instantiate(m_flagViewPref, m_lablesRoot.transform);
            view.Init(m_flagTeam2);

        }

        private void OnChangeState(MMO.Client.Unity.World.Objects.TeamFlag flag)
        {
            if (flag.state == (int)MMO.Common.CTF.EState.Free)
            {
                return;
            }
            // Unparenting keeps the world position, and the rotation is reset to identity, which
            // undoes the tilt set while the flag was carried.
            flag.m_view.transform.parent = null;
            flag.m_view.transform.localRotation = Quaternion.identity;
        }


        private void OnAttachToItem(MMO.Client.Unity.Item carrier, MMO.Client.Unity.World.Objects.TeamFlag flag)
        {
            if (carrier == null)
            {
                return;
            }

            // The carrier's UserData is expected to be an ItemUserData; an item without a spawned
            // Unity object is skipped.
            ItemUserData data = (carrier.UserData as ItemUserData);

            if (data.m_unityObject == null)
            {
                return;
            }

            LevelObjects.ItemView itemView = data.m_unityObject.GetComponent<LevelObjects.ItemView>();

            WeaponSlot slot = itemView.View.GetWeaponSlot(StaticData.EWeaponSlotType.Slot1);

            flag.m_view.transform.parent =slot.transform;
            // A fixed offset and tilt that seat the flag on the carrier's Slot1 mount.
            flag.m_view.transform.localPosition = new Vector3(0.216f, -0.252f, -0.317f);
            flag.m_view.transform.localRotation = Quaternion.Euler(-25.616f, -123.986f, -55.849f);
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();
        }

        public override void OnGameRulerEvent(int iEventId, Hashtable param)
        {
            if (iEventId == 4)
            {
                int score1 = 0;
                int score2 = 0;

                // A missing or non-int score ends handling here, before the base handler is
                // reached.
                if (!TryReadValue("score1", param, ref score1))
                    return;
                if (!TryReadValue("score2", param, ref score2))
                    return;

                Game.Instance.WaitPlayerConnected(item =>
                {                
                    // Example: with score1 = 3, score2 = 5 and a local player on team 2, the UI
                    // shows 5 against 3.
                    if (LocalPlayer.Item.Team == 1)
                    {
                        m_canvas.SetTeamScores(score1, score2);
                    }
                    else
                    {
                        m_canvas.SetTeamScores(score2, score1);
                    }
                });
            }

            base.OnGameRulerEvent(iEventId, param);
        }
    }
}
