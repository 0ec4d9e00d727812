/*
 * Game status values: eREADY = 0, eNOT_READY = 1 and eWAIT_PLAYERS = 2.
 */
namespace MMO.Common.Operations
{
    public enum EGameSatus
    {
        eREADY,
        eNOT_READY,
        eWAIT_PLAYERS
    }
}
