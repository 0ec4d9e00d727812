using System.Collections.Generic;
using MMO.Client.Unity.World.Objects;
using MMO.Client.Unity.World.Rules;

namespace MMO.Client.Unity.World
{
    /// <summary>
    /// The synced objects of the loaded scene by their id, and the rules among them. An id not yet
    /// known makes the table read the scene again, so objects that start later are found too.
    /// </summary>
    public class GameScene
    {
        private Dictionary<int, SceneObjectWrapper> m_objects = new Dictionary<int, SceneObjectWrapper>();
        private SceneRules m_rules;

        public SceneRules RulesImpl
        {
            get
            {
                if (m_rules == null)
                    m_rules = UnityEngine.Object.FindObjectOfType<SceneRules>();
                return m_rules;
            }
        }

        public bool TryGetObject(int id, out SceneObjectWrapper so)
        {
            if (m_objects.TryGetValue(id, out so) && so != null)
                return true;

            foreach (var o in UnityEngine.Object.FindObjectsOfType<SceneObjectWrapper>())
                m_objects[o.Id] = o;

            return m_objects.TryGetValue(id, out so);
        }
    }
}
