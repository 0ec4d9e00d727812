/*
 * Byte-backed chat message scope: eGLOBAL = 0 or ePRIVATE = 1.
 */
namespace MMO.Common.Operations
{
    public enum EChatMessageType : byte
    {
        eGLOBAL,
        ePRIVATE,
    }
}
