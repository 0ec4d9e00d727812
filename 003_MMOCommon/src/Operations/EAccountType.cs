/*
 * Account kinds with fixed values: eNORMAL 0, eADMIN 0x0309 (777) and eCHAT_MODERATOR 0x03e7
 * (999).
 */
namespace MMO.Common.Operations
{
    public enum EAccountType
    {
        eNORMAL       = 0x0000,
        eADMIN        = 0x0309,
        eCHAT_MODERATOR = 0x03e7,
    }
}
