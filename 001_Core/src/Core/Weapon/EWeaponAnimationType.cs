/*
 * Enumerates how a weapon animates, from NONE through HIDE.
 */
namespace Core.Weapon
{
    public enum EWeaponAnimationType
    {
        NONE,
        MOVE_BACK,
        ROTATE,
        PARTICLES,
        SAW,
        HIDE
    }
}
