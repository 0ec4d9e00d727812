/*
 * Base for game-mode rule objects placed in the scene. It reports its own GameRules as its
 * RulesType, and UniqueId looks for these components on ancestors to tag objects. Every property
 * change is forwarded to the game listener with its current value, which is read back by
 * reflection. By default it has no spawn delay and does nothing at game end.
 */
using System.Reflection;

using MMO.Common.Mathv;
using MMO.Common;
using MMO.Common.World;
using MMO.Common.World.Rules;
using MMO.Common.NetData;

using MMO.Client.Unity.World.Objects;

namespace MMO.Client.Unity.World.Rules
{
    public class SceneRules : SceneObjectWrapper, ISceneRules
    {
        public virtual EGameRules GameRules
        {
            get { return EGameRules.UNDEFINED; }
        }
        public override EGameRules RulesType
        {
            get { return GameRules; }
        }

        [MMO.Common.World.SceneObjectTypes.SynchProperty]
        public int state;

        protected override void OnPropertyChanged(string strName)
        {
            // Runs after SetProperty has already found this public field, so on that path info is
            // never null.
            FieldInfo info = this.GetType().GetField(strName);

            OnRulesPropertyChanged(strName, info.GetValue(this));
        }

        public virtual void OnRulesPropertyChanged(string strName, object property)
        {
            NetGame.Instance.GameListener.OnGameRulesPropertyChanged(NetGame.Instance, strName, property);
        }

        public virtual float GetSpawnDelay()
        {
            return 0;
        }

        public virtual void OnGameEnd(GameEnd data)
        {
            ;
        }
    }
}
