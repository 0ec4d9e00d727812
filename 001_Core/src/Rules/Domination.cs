/*
 * Builds the views for the mode's capture points once a player is created. For each
 * DominationPoint under this object it makes one view under m_uiLableParant and a second one, in
 * UI mode, under m_dominationPointsParentInUi. Each call to OnCreatePlayer adds a new pair for
 * every point.
 */
using LevelObjects;
using MMO.Client.Unity.Items;
using UI.Battle;
using UnityEngine;
using MMO.Server.World.Objects;
using UnityEngine.UI;

namespace Rules
{
    public class Domination : GameRules
    {
        public RectTransform m_uiLableParant;
        public RectTransform m_dominationPointsParentInUi;
        public DominationPointView m_dominationPointsPref;

        protected override void Init()
        {

        }

        public override void OnCreatePlayer(Player pl)
        {
            base.OnCreatePlayer(pl);
            DominationPoint[] arPoints = GetComponentsInChildren<DominationPoint>();
            for (int i = 0; i < arPoints.Length; ++i)
            {
                DominationPointView cnvLable = Instantiate(m_dominationPointsPref);
                cnvLable.DominationPoint = arPoints[i];
                // Passing false keeps the prefab's local layout rather than its world position,
                // which suits RectTransform parents.
                cnvLable.transform.SetParent(m_uiLableParant, false);

                DominationPointView uiPoint = Instantiate(m_dominationPointsPref);
                uiPoint.DominationPoint = arPoints[i];
                
                uiPoint.UiMode = true;
                uiPoint.transform.SetParent(m_dominationPointsParentInUi, false);
            }
        }

        protected override void OnUpdate()
        {
           
        }
    }

}
