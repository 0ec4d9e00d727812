/*
 * Scene with a name, objects and rules; Load and FromSerialize both take the EGameRules, and
 * ToSerialize produces a wrapper.
 */
using MMO.Common.World.Rules;

namespace MMO.Common.World
{
    public interface IScene
    {
        string Name { get; }
        ISceneObject[] Objects { get; }
        ISceneRules Rules { get; }
    
        bool Load(string strFileName, EGameRules rules);
        void Update();
        SceneSerializeWrapper ToSerialize();
        void FromSerialize(SceneSerializeWrapper wrapper, Rules.EGameRules rules);
    }
}
