namespace MMO.Common
{
    public enum ParameterCode : byte
    {
        /// <summary>
        /// Key 0 is kept for the request id that every reply carries back; data fields start at 1.
        /// </summary>
        Subscription = 0,
    }
}
