/*
 * Byte-backed cheat kinds; POSITION = 0 is the only one.
 */
namespace MMO.Common.Operations
{
    public enum ECheatType : byte
    {
        POSITION
    }
}
