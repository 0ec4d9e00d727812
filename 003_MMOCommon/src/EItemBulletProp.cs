/*
 * Names bullet item properties: id, caster, weapon id, slot and target.
 */
namespace MMO.Common
{
    public enum EItemBulletProp 
    {
        BULLET_ID,
        CASTER,
        WEAPON_ID,
        SLOT,
        TARGET,
    }
}
