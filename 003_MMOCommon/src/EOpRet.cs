/*
 * Result values that IOperationHandler's Start and Update return, with SUCCESS = 0.
 */
namespace MMO.Common
{
    public enum EOpRet
    {
        SUCCESS,
        IN_PROGRESS,
        FAULED,
        SUCCESS_NO_RESPONCE,
        CLOSE_CONNECT,
    }
}
