/*
 * Minimap or big map that places a map image and safe-zone and death-zone circles relative to the
 * local player. The update coroutine starts when the local player connects, if the object is
 * active, or on enable. It waits for game rules to exist. Then, every 0.1 s, it rotates and
 * offsets the map by the player transform and resizes the zone circles from the GameZone found in
 * the scene. World units scale by 1.24 into UI units with a 100-unit x offset.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using UnityEngine.UI;

using MMO.Client.Unity;
using MMO.Client.Unity.World.Objects;

using MMO.Client.Unity.World;
using MMO.Client.Unity.World.Rules;
using MMO.Common.NetData;
using MMO.Common;
using Core.Weapon;



using MMO.Server.World;
using MMO.Server.World.Objects;
using LevelObjects;

namespace UI
{
    public class Radar : MonoBehaviour
    {
        public Image m_view;
        public RectTransform m_safeZone;
        public RectTransform m_deathZone;
        public bool m_bigMapMode;


        void Start()
        {
            Core.Game.Instance.WaitPlayerConnected(OnLocalPlayerConnected);
        }

        private void OnLocalPlayerConnected(MMO.Client.Unity.Item obj)
        {
            if (gameObject.activeInHierarchy)
            {
                m_inited = true;
                StartCoroutine(UpdateRadar());
            }
            else
            {
                m_inited = false;
            }
        }



        public void OnEnable()
        {
            // Big map mode always starts a coroutine here; the minimap does so only while m_inited
            // is false.
            if (m_bigMapMode || !m_inited)
            {
                StartCoroutine(UpdateRadar());
            }
        }

        public void OnDisable()
        {
            // Unity stops coroutines when the object is disabled, so the flag is cleared and
            // OnEnable restarts the update.
            m_inited = false;
        }

        private bool m_inited = false;

        private IEnumerator UpdateRadar()
        {
          
            yield return new WaitForSeconds(0.5f);
            while (true)
            {
                if (Core.Game.Instance.Rules != null)
                    break;
                yield return new WaitForSeconds(0.1f);
            }
            m_inited = true;
            // Looked up once per coroutine run; a zone created later is not picked up until the
            // coroutine restarts.
            var gameZone = FindObjectOfType<MMO.Server.World.Objects.GameZone>();
            var pl = Core.Game.Instance.Rules.LocalPlayer;

            while (true)
            {

                yield return new WaitForSeconds(0.1f);
                if (!m_bigMapMode)
                {
                    // Minimap: the map turns with the player's yaw and the offset is rotated with
                    // it. A player at x 10, z 20 gives an unrotated offset of (87.6, -24.8).
                    m_view.transform.rotation = Quaternion.Euler(0f, 0f, pl.transform.rotation.eulerAngles.y);
                    m_view.transform.localPosition = Quaternion.Euler(0f, 0f, pl.transform.rotation.eulerAngles.y) * new Vector3(-pl.transform.position.x * 1.24f + 100f, -pl.transform.position.z * 1.24f, 0f);
                }
                else
                {
                    // Big map: the image moves to the player's scaled position and turns opposite
                    // to the yaw, plus 180 degrees.
                    m_view.transform.rotation = Quaternion.Euler(0f, 0f, -pl.transform.rotation.eulerAngles.y - 180f);
                    m_view.transform.localPosition = new Vector3(pl.transform.position.x * 1.24f - 100f, pl.transform.position.z * 1.24f, 0f);
                }
                if (gameZone != null)
                {
                    // Circle diameter is the radius times 2 times 1.24, so a radius of 50 gives
                    // 124 UI units; target values drive the safe zone, current ones the death
                    // zone.
                    m_safeZone.localPosition = new Vector3(gameZone.targetCenterX * 1.24f - 100f, gameZone.targetCenterY * 1.24f, 0f);
                    m_safeZone.sizeDelta = new Vector2(gameZone.targetRadius * 2f * 1.24f, gameZone.targetRadius * 2f * 1.24f);
                    m_deathZone.localPosition = new Vector3(gameZone.centerX * 1.24f - 100f, gameZone.centerY * 1.24f, 0f);
                    m_deathZone.sizeDelta = new Vector2(gameZone.radius * 2f * 1.24f, gameZone.radius * 2f * 1.24f);
                }
            }
        }
    }
}
