/*
 * Holds a scene object's id and game rules. RebuildId takes the next value of a shared static
 * counter, so ids count up from 1 within a run.
 */
using UnityEngine;
using MMO.Common.World.Rules;

namespace MMO.Client.Unity.World.Objects
{
    public class UniqueId : MonoBehaviour
    {
        public int id;

        public EGameRules rulesId;

        static int s_oldId = 0;

        public void RebuildId()
        {
            s_oldId++;
            this.id = s_oldId;

            // The search starts at the parent, so a SceneRules component on this object itself is
            // not used; UNDEFINED results when no ancestor has one.
            this.rulesId = FindGameRulesId(this.transform.parent);
        }

        private EGameRules FindGameRulesId(Transform pr)
        {
            if (pr == null) return EGameRules.UNDEFINED;

            Rules.SceneRules info = pr.GetComponent<Rules.SceneRules>();
            if (info != null) return info.GameRules;

            return FindGameRulesId(pr.parent);
        }
    }
}
