/*
 * Game rule modes; UNDEFINED comes last, with value 4.
 */
namespace MMO.Common.World.Rules
{
    public enum EGameRules
    {
        TEAM_DEATHMATCH,
        CTF,
        DEATHMATCH,
        ENERGY_GRAB,
        UNDEFINED
    }
}
