/*
 * Client view of a capture point. Synced fields carry the owner team, the capturing team,
 * progress, radius and speed, and OnPropertyChanged turns them into marker visibility and colors
 * relative to the local player's team. OnStart gives all child mesh renderers one shared material
 * and gathers their particle systems, so later recolors touch one material and one list. Property
 * reactions wait for the local avatar, and OnSpawnLocalPlayer replays them once it appears.
 * onChangeTeam and onChangeCaptureProgress let other code follow the same changes.
 */
using UnityEngine;
using SceneObjectTypes = MMO.Common.World.SceneObjectTypes;
using MMO.Client.Unity.World.Objects;
using MMO.Client.Unity;
using System;
using System.Collections.Generic;
using MMO.Client.Unity.Items;

namespace MMO.Server.World.Objects
{
    public class DominationPoint : SceneObjectWrapper
    {
        [SceneObjectTypes.SynchPropertyAttribute]
        public int teamId = 0;

        [SceneObjectTypes.SynchPropertyAttribute]
        public float captureProgress = 0;

        [SceneObjectTypes.SynchPropertyAttribute]
        public int captureTeam = 0;

        [SceneObjectTypes.SynchPropertyAttribute]
        public float radius = 0;

        [SceneObjectTypes.SynchPropertyAttribute]
        public float captureSpeed = 0;

        public Transform m_initPoint = null;
        public Transform m_frendPoint = null;
        public Transform m_enamyPoint = null;
        public Transform m_captureState = null;

        public string m_name;

        public Action<float> onChangeCaptureProgress;
        public Action<int> onChangeTeam;

        private List<ParticleSystem> m_pointDecorPaticles = new List<ParticleSystem>();

        Material m_colorizeMaterial;

        public override void OnStart()
        {
            base.OnStart();

            // One material instance is shared by every renderer below, so a single SetColor on it
            // recolors the whole point.
            m_colorizeMaterial = new Material(Shader.Find("VC_Standard"));

            m_colorizeMaterial.SetColor("_FirstColor", Color.white);

            MeshRenderer[] renderers = gameObject.GetComponentsInChildren<MeshRenderer>();
            foreach(MeshRenderer renderer in renderers)
            {
                renderer.material = m_colorizeMaterial;

                // GetComponentsInChildren includes the renderer's own object, so particle systems
                // on it and below it are collected.
                ParticleSystem[] psPart = renderer.gameObject.GetComponentsInChildren<ParticleSystem>();
                foreach (ParticleSystem particle in psPart)
                {
                    m_pointDecorPaticles.Add(particle);
                }
            }

            foreach (ParticleSystem particle in m_pointDecorPaticles)
            {
                // Starts in the neutral look, white at alpha 0.15, matching the teamId 0 branch.
                particle.startColor = new Color(1,1,1,0.15f);
            }
        }

        public override void OnSpawnLocalPlayer(MyItem avatar)
        {
            base.OnSpawnLocalPlayer(avatar);
            // Changes that arrived before the avatar existed were dropped by the early return in
            // OnPropertyChanged, so both are re-applied here with their current values.
            OnPropertyChanged("teamId");
            OnPropertyChanged("captureProgress");
        }

        protected override void OnPropertyChanged(string strName)
        {
            if (NetGame.Instance.Avatar == null)
                return;
            if (strName == "teamId")
            {
                if (onChangeTeam != null)
                    onChangeTeam(teamId);
                // The own-team check comes first, so a point whose teamId equals the avatar's Team
                // gets the friendly green look even when that value is 0. Otherwise 0 means
                // neutral, and any other team is shown as enemy red.
                if (NetGame.Instance.Avatar.Team == teamId)
                {
                    m_frendPoint.gameObject.SetActive(true);
                    m_enamyPoint.gameObject.SetActive(false);
                    m_initPoint.gameObject.SetActive(false);

                    m_colorizeMaterial.SetColor("_FirstColor", Color.green);

                    foreach (ParticleSystem particle in m_pointDecorPaticles)
                    {
                        particle.startColor = new Color(0, 1, 0, 0.15f);
                    }
                }
                else if (teamId == 0)
                {
                    m_frendPoint.gameObject.SetActive(false);
                    m_enamyPoint.gameObject.SetActive(false);
                    m_initPoint.gameObject.SetActive(true);

                    m_colorizeMaterial.SetColor("_FirstColor", new Color(1, 1, 1, 0.15f));

                    foreach (ParticleSystem particle in m_pointDecorPaticles)
                    {
                        particle.startColor = new Color(1, 1, 1, 0.15f);
                    }
                }
                else
                {
                    m_frendPoint.gameObject.SetActive(false);
                    m_enamyPoint.gameObject.SetActive(true);
                    m_initPoint.gameObject.SetActive(false);

                    m_colorizeMaterial.SetColor("_FirstColor", Color.red);

                    foreach (ParticleSystem particle in m_pointDecorPaticles)
                    {
                        particle.startColor = new Color(1, 0, 0, 0.15f);
                    }
                }
            }
            
            if (strName == "captureProgress")
            {
                if (onChangeCaptureProgress != null)
                    onChangeCaptureProgress(captureProgress);
                // The capture marker shows only above 0.1, so progress 0.05 keeps it hidden and
                // 0.2 shows it.
                if (captureProgress > 0.1f) m_captureState.gameObject.SetActive(true);
                else m_captureState.gameObject.SetActive(false);
            }
        }
    }
}
