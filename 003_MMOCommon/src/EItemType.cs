/*
 * Byte-backed item kinds, with values from Avatar = 0 to EnergyObject = 3.
 */
namespace MMO.Common
{
    public enum EItemType : byte
    {
        Avatar,
        Bullet,
        Weapon,
        EnergyObject
    }
}
