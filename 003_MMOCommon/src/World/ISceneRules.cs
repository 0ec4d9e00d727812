/*
 * Scene rules that expose EGameRules and are told by name when a rules property changes.
 */
using MMO.Common.World.Rules;

namespace MMO.Common.World
{
    public interface ISceneRules
    {
        EGameRules GameRules { get; }

        void OnRulesPropertyChanged(string strName, object property);
    }
}
