namespace MMO.Common.NetData
{
    /// <summary>
    /// One account's line of the match result.
    /// </summary>
    public class PlayerGameResult : Data
    {
        public int m_accountId;
        public int m_kills;
        public int m_death;
        public int m_golds;
        public int m_xp;

        public override EDataType Type { get { return EDataType.PlayerGameResult; } }
    }
}
