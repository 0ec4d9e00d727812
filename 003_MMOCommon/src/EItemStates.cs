/*
 * Item states: Idle = 0, Death = 1 and Hide = 2.
 */
namespace MMO.Common
{
    public enum EItemStates
    {
        Idle,
        Death,
        Hide,
    }
}
