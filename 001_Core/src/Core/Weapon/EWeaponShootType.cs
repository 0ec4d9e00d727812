/*
 * Enumerates how a weapon shot travels: ray, bullet, guided or client bullet.
 */
namespace Core.Weapon
{
    public enum EWeaponShootType
    {
        RAY,
        BULLET,
        GUIDED_BULLET,
        CLIENT_BULLET,
    }
}
