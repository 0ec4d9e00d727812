namespace MMO.Common
{
    /// <summary>
    /// Result codes passed to IOperationHandler.OnFauled and to the manager's request and response
    /// calls, grouped into explicitly numbered ranges.
    /// </summary>
    public enum ReturnCode
    {
        Ok                       = 0,
        Fatal                    = 1,

        ParameterOutOfRange      = 51,
        OperationNotSupported    = 52,
        InvalidOperationParameter= 53,
        InvalidOperation         = 54,
        ItemAccessDenied         = 55,
        InterestAreaNotFound     = 56,
        InterestAreaAlreadyExists= 57,

        WorldAlreadyExists       = 101,
        WorldNotFound            = 102,
        ItemAlreadyExists        = 103,
        ItemNotFound             = 104,
        OnNoResponce             = 105,
        /// <summary>
        /// Entries without an explicit value count on from the one before, so InternalSvError is
        /// 106 and OperationFauled is 107.
        /// </summary>
        InternalSvError,
        OperationFauled,
    }
}
