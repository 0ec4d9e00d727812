/*
 * Byte-backed group state commands, from eCREATE_GROUP = 0 to eSTART_LOBBY = 6.
 */
namespace MMO.Common.NetData
{
    public enum EGroupStateCommand : byte
    {
        eCREATE_GROUP,
        eDELETE_GROUP,
        eADD_MEMBER,
        eREMOVE_MEMBER,
        eREADY,
        eNOT_READY,
        eSTART_LOBBY,
    }
}
