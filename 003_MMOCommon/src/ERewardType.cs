
/*
 * Reward kinds; eGAME_RESULT, with value 0, is the only member.
 */
namespace MMO.Common
{
    public enum ERewardType
    {
        eGAME_RESULT
    }
}
