namespace MMO.Common.NetData
{
    /// <summary>
    /// Rewards that the caster has earned by damage so far in the match (running totals).
    /// </summary>
    public class Sv2Cl_DamageInfo : Data
    {
        public int casterId;
        public int rewardXp;
        public int rewardGold;

        public override EDataType Type { get { return EDataType.Sv2Cl_DamageInfo; } }
    }
}
