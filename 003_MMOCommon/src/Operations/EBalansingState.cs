/*
 * EBalansingState values: eOPEN = 0, eCLOSE = 1 and eINVALID_WORLD = 2.
 */
namespace MMO.Common.Operations
{
    public enum EBalansingState
    {
        eOPEN,
        eCLOSE,
        eINVALID_WORLD,
    }
}
