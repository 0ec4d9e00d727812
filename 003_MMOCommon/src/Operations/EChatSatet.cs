/*
 * Byte-backed chat state change: ENTER = 0 or LEAVE = 1.
 */
namespace MMO.Common.Operations
{
    public enum EChatSatet : byte
    {
        ENTER,
        LEAVE,
    }
}
