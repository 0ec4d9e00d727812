/*
 * Extends TileBrush so each shape can appear as a randomly chosen alternative prefab. The
 * overridden FlipView maps the shape state to a variant category and asks GetRandomVariant for a
 * prefab. GetRandomVariant chooses between the default prefab and matching m_arVariants entries,
 * then hands the choice to the base FlipView for placement. The chosen index is stored in
 * m_iVariantId and is shared across every shape this tile takes. The static s_bNoRandomTile flag
 * makes tiles reuse that stored index instead of picking again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace World
{
    public class TileBrushEx : TileBrush
    {
        public VariantTile[] m_arVariants;

        /// <summary>
        /// -1 means nothing has been chosen yet, which forces a random pick even when
        /// s_bNoRandomTile is true.
        /// </summary>
        public int m_iVariantId = -1;

        protected Transform GetRandomVariant(Transform defaultPref, ETileVariantType variant)
        {
            // The default prefab sits at index 0, so id 0 means no variant. For example, two
            // matching variants give three candidates, and Range(0, 3) returns 0, 1 or 2.
            List<Transform> availableVariants = new List<Transform>();
            availableVariants.Add(defaultPref);
            foreach (VariantTile vTile in m_arVariants)
            {
                if (vTile.type == variant)
                    availableVariants.Add(vTile.tile);
            }
            if (! s_bNoRandomTile || m_iVariantId == -1)
                m_iVariantId = UnityEngine.Random.Range(0, availableVariants.Count);
            // A stored id can outrun the list when the tile changes to a shape with fewer
            // variants. For example, id 2 with one candidate logs this warning and falls back to
            // the default at 0.
            if (m_iVariantId >= availableVariants.Count)
            {
                Debug.LogWarning("Varian random ID=" + m_iVariantId.ToString() + ", out of bound");
                m_iVariantId = 0;
            }
            return availableVariants[m_iVariantId];
        }

        protected override void FlipView(Transform pref, ETileState state)
        {
            ETileVariantType type = ETileVariantType.NONE;

            // FILL, and any state not listed, leaves type NONE, so only m_arVariants entries typed
            // NONE compete with the default prefab for it.
            switch (state)
            {
                case ETileState.HOLE:
                    type = ETileVariantType.HOLE;
                    break;
                case ETileState.STRAIGHT_UP:
                case ETileState.STRAIGHT_LEFT:
                    type = ETileVariantType.STRAIGHT;
                    break;
                case ETileState.CROSS:
                    type = ETileVariantType.CROSS;
                    break;
                case ETileState.CROSS_T_UP:
                case ETileState.CROSS_T_DOWN:
                case ETileState.CROSS_T_LEFT:
                case ETileState.CROSS_T_RIGHT:
                    type = ETileVariantType.CROSS_T;
                    break;
                case ETileState.END_UP:
                case ETileState.END_LEFT:
                case ETileState.END_RIGHT:
                case ETileState.END_DOWN:
                    type = ETileVariantType.END;
                    break;
                case ETileState.TURN_UP:
                case ETileState.TURN_LEFT:
                case ETileState.TURN_RIGHT:
                case ETileState.TURN_DOWN:
                    type = ETileVariantType.TURN;
                    break;
            }

            base.FlipView(GetRandomVariant(pref, type), state);
        }

        /// <summary>
        /// Static, so one setting governs every TileBrushEx instance.
        /// </summary>
        public static bool s_bNoRandomTile = false;
    }
}
