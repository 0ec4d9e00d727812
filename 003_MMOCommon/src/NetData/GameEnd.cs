using System.Collections.Generic;

namespace MMO.Common.NetData
{
    public class GameEnd : Data
    {
        public int m_winnerTeamId;
        public List<PlayerGameResult> m_results;

        public override EDataType Type { get { return EDataType.GameEnd; } }
    }
}
