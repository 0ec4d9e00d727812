/*
 * Fades a tile out while any living, visible teammate of the local player is within 25 units, and
 * fades it back in once none is near. Start shows the idle material and then polls UpdateDist
 * every 0.2 seconds. UpdateDist starts a FadeAlpha coroutine only when the near/far state flips.
 * FadeAlpha swaps in the base material to animate its _FirstColor alpha, and restores the idle
 * material after a full fade-in. The trigger handlers separately tell any ForeignPlayer in an
 * entering or exiting collider's parents that it entered or left the hide area.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Core;
using MMO.Client.Unity;
using LevelObjects;
using MMO.Common;

namespace World
{
    public class TransparentTile : MonoBehaviour
    {
        public Material m_idleMaterial;

        /// <summary>
        /// The renderer's own material, which is captured before the idle material replaces it and
        /// is the only material whose alpha is animated.
        /// </summary>
        private Material m_baseMat;

        int m_colorId;

        private MeshRenderer m_renderMesh;

        /// <summary>
        /// Alpha last written to the base material; each fade starts from it, so reversing mid-fade
        /// continues from the current value.
        /// </summary>
        private float m_alpha = 1f;
        private bool m_hideState = false;

        void Start()
        {
            m_colorId = Shader.PropertyToID("_FirstColor");
            m_renderMesh = gameObject.GetComponent<MeshRenderer>();
            // Renderer.material returns this renderer's own instance, so animating it leaves other
            // tiles' materials untouched.
            m_baseMat = m_renderMesh.material;
            m_renderMesh.material = m_idleMaterial;

            InvokeRepeating("UpdateDist", 0.2f, 0.2f);
        }

        void UpdateDist()
        {
            if (Game.Instance.Rules == null)
                return;

            if (Game.Instance.Rules.LocalPlayer == null)
                return;

            bool ally_in_dist = false;

            Dictionary<int, Item> avatars = NetGame.Instance.Items[EItemType.Avatar];
            foreach (KeyValuePair<int, Item> et in avatars)
            {
                if (et.Value == null)
                    continue;

                if (et.Value.State == EItemStates.Death)
                    continue;

                if (et.Value.State == EItemStates.Hide)
                    continue;


                if (et.Value.Team != Game.Instance.Rules.LocalPlayer.Item.Team)
                    continue;


                Vector3 pos = et.Value.Position;

                // The local avatar's live transform position is used instead of its item's
                // Position.
                if(et.Value.IsMine)
                    pos = Game.Instance.Rules.LocalPlayer.transform.position;

                var dist = Vector3.Distance(transform.position, pos);
                // The loop stops at the first ally within range, since one is enough to hide the
                // tile.
                if (dist < 25f)
                {
                    ally_in_dist = true;
                    break;
                }
            }

            if(ally_in_dist)
            {
                if (!m_hideState)
                {
                    // Stopping the running fade first keeps two fades from writing alpha at once.
                    StopAllCoroutines();
                    StartCoroutine(FadeAlpha(0.1f));
                }

                m_hideState = true;
            }
            else
            {
                if(m_hideState)
                {
                    StopAllCoroutines();
                    StartCoroutine(FadeAlpha(1f));
                }

                m_hideState = false;
            }


        }

        void OnTriggerEnter(Collider col)
        {
            if (col == null)
                return;

            var fp = col.GetComponentInParent<ForeignPlayer>();
            if (fp == null)
                return;

            fp.OnEnterToHideArea();
        }

        void OnTriggerExit(Collider col)
        {
            if (col == null)
                return;

            var fp = col.GetComponentInParent<ForeignPlayer>();
            if (fp == null)
                return;

            fp.OnExitFromHideArea();
        }

        IEnumerator FadeAlpha(float target)
        {
            // Only fade-outs swap in the base material; a fade-in already starts on it, because
            // the idle material returns only after a fade-in completes.
            if(target < 1.0f)
                m_renderMesh.material = m_baseMat;

            Color mc = new Color(1f, 1f, 1f, m_alpha);
            float start = Time.time;
            float alphastart = m_alpha;
            while (true)
            {
                // The fade lasts 0.5 seconds. For example, from 1 toward 0.1, at 0.25 seconds the
                // alpha is 0.55, and the overshoot check then pins the last frame to the exact
                // target.
                mc.a = Mathf.Lerp(alphastart, target, (Time.time - start) / 0.5f);
                if (Time.time - start > 0.5f)
                {
                    mc.a = target;
                }
                m_baseMat.SetColor(m_colorId, mc);
                m_alpha = mc.a;

                if (Time.time - start > 0.5f)
                    break;

                yield return null;
            }

            // Only a full fade-in returns to the idle material; a fade toward 0.1 leaves the base
            // material showing.
            if (target > 0.9f)
                m_renderMesh.material = m_idleMaterial;
        }
    }
}
