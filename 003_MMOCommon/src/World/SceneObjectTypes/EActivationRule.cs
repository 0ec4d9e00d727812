/*
 * Activation rules: ANY = 0 or PLAYERS = 1.
 */
namespace MMO.Common.World.SceneObjectTypes
{
    public enum EActivationRule
    {
        ANY,
        PLAYERS
    }
}
