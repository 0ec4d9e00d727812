/*
 * Scene object whose synced fields describe a circular zone: its current and target center and
 * radius, plus speed and start delay. The client reacts only to changes in the current shape, by
 * moving and resizing a particle system.
 */
using UnityEngine;
using SceneObjectTypes = MMO.Common.World.SceneObjectTypes;
using MMO.Client.Unity.World.Objects;
using MMO.Client.Unity;

namespace MMO.Server.World.Objects
{
    public class GameZone : SceneObjectWrapper
    {
        [SceneObjectTypes.SynchPropertyAttribute]
        public float radius = 0;

        [SceneObjectTypes.SynchPropertyAttribute]
        public float centerX = 0;

        [SceneObjectTypes.SynchPropertyAttribute]
        public float centerY = 0;

        [SceneObjectTypes.SynchPropertyAttribute]
        public float speed = 0;

        [SceneObjectTypes.SynchPropertyAttribute]
        public float startDelay = 0;

        [SceneObjectTypes.SynchPropertyAttribute]
        public float targetRadius = 0;

        [SceneObjectTypes.SynchPropertyAttribute]
        public float targetCenterX = 0;

        [SceneObjectTypes.SynchPropertyAttribute]
        public float targetCenterY = 0;

        public ParticleSystem m_view;
        public Transform m_targetView;

        protected override void OnPropertyChanged(string strName)
        {
            // Any of these three changes rebuilds the view from all current values. centerY goes
            // to world Z, so centerX 5 and centerY 8 place it at (5, 0, 8).
            if (strName == "radius" || strName == "centerX" || strName == "centerY")
            {
                m_view.gameObject.SetActive(true);
                m_view.transform.position = new Vector3(centerX, 0, centerY);
                ParticleSystem.ShapeModule sphere = m_view.shape;
                sphere.radius = radius;
            }
        }
    }
}
