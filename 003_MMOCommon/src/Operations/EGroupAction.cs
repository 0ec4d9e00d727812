/*
 * Byte-backed group actions; eREADY is 1 here but 4 in EGroupStateCommand.
 */
namespace MMO.Common.Operations
{
    public enum EGroupAction : byte
    {
        eEXIT,
        eREADY,
        eNOT_READY,
        eSTART_LOBBY,
    }
}
