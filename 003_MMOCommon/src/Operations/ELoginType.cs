/*
 * Login outcomes: the negative values are errors, while eNORMAL and eADMIN reuse EAccountType's
 * values 0 and 0x0309.
 */
namespace MMO.Common.Operations
{
    public enum ELoginType
    {  
        eFAULED              = -1,
        ePROTOCOL_ERROR      = -2,
        eINVALID_DB_VERSION  = -3,
        eNORMAL              = 0x0000,
        eADMIN               = 0x0309,
    }
}
