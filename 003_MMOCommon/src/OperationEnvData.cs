/*
 * Byte-backed; OperationId is fixed at 254, one below the byte maximum of 255.
 */
namespace MMO.Common
{
    public enum OperationEnvData : byte
    {
        OperationId = 254, // (0xFE)
    }
}
