/*
 * Scene object that holds a bonus pickup: its synced fields describe which bonus it offers and
 * when, and the view reacts to their changes. GenRandomBonus picks a bonus id from the BonusDb
 * list for bonusType. OnPropertyChanged shows or hides m_view from haveBonus and passes bonusId
 * changes on to onChangeBonus.
 */
using UnityEngine;
using SceneObjectTypes = MMO.Common.World.SceneObjectTypes;
using MMO.Client.Unity;
using MMO.Client.Unity.Items;
using MMO.Client.Unity.World.Objects;
using System;
using StaticData.Bonuses;

namespace MMO.Server.World.Objects
{
    [RequireComponent(typeof(BoxCollider))]
    public class BonusGenerator : SceneObjectWrapper
    {
        [SceneObjectTypes.SynchPropertyAttribute]
        public int bonusId = 0;

        [SceneObjectTypes.SynchPropertyAttribute]
        public int fixedBonusId = -1;

        [SceneObjectTypes.SynchPropertyAttribute]
        public bool haveBonus;

        [SceneObjectTypes.SynchPropertyAttribute]
        public int bonusType = 0;

        [SceneObjectTypes.SynchPropertyAttribute]
        public float cooldown;

        [SceneObjectTypes.SynchPropertyAttribute]
        public float radius;

        public Transform m_view;

        public bool m_autoPickUp = false;

        public System.Action<int> onChangeBonus;

        public override void OnStart()
        {
            base.OnStart();
        }

        public void GenRandomBonus()
        {
            if (BonusDb.m_type2bouse[(EBonusType)bonusType].Count == 0)
                return;
            int iBonusId = 0;
            // For Any, the range covers as many negative indices as valid ones. With 4 entries,
            // Range(-4, 4) returns -4..3, so about half the draws leave bonusId unchanged through
            // the early return below.
            if ((EBonusType)bonusType == EBonusType.Any)
            {
                iBonusId = UnityEngine.Random.Range(-BonusDb.m_type2bouse[(EBonusType)bonusType].Count, BonusDb.m_type2bouse[(EBonusType)bonusType].Count);
            }
            else
            {
                iBonusId = UnityEngine.Random.Range(0, BonusDb.m_type2bouse[(EBonusType)bonusType].Count);
            }
            if (iBonusId < 0)
                return;
            bonusId = BonusDb.m_type2bouse[(EBonusType)bonusType][iBonusId];
        }

        protected override void OnPropertyChanged(string strName)
        {
            // Both branches need m_view, so onChangeBonus is not raised while no view is assigned.
            if (m_view != null && strName == "haveBonus")
            {
                m_view.gameObject.SetActive(this.haveBonus);
            }

            if (m_view != null && strName == "bonusId")
            {
                if (onChangeBonus != null)
                    onChangeBonus(bonusId);
            }
        }
    }
}
