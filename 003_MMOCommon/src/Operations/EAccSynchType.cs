/*
 * Account sync kinds: NONE = 0 or GOOGLE_PLAY = 1.
 */
namespace MMO.Common.Operations
{
    public enum EAccSynchType
    {
        NONE,
        GOOGLE_PLAY
    }
}
