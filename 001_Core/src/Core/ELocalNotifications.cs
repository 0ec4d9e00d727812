/*
 * Enumerates local notification kinds, with a single member, UPGRADE_FINISH.
 */
namespace Core
{
    public enum ELocalNotifications
    {
        UPGRADE_FINISH
    }
}
