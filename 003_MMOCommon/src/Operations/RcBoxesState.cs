using System;

namespace MMO.Common.Operations
{
    /// <summary>
    /// Box in each of the four slots (-1 empty, over 1000 ready), the slot being opened and the
    /// seconds the opening has already taken.
    /// </summary>
    [Serializable]
    public class RcBoxesState
    {
        public int m_boxId1;
        public int m_boxId2;
        public int m_boxId3;
        public int m_boxId4;
        public int m_openingIndex;
        public int m_timeToEndOpening;
    }
}
