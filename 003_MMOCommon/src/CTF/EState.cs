namespace MMO.Common.CTF
{
    /// <summary>
    /// State of a team flag (TeamFlag.state).
    /// </summary>
    public enum EState
    {
        Free,
    }
}
