using System.Collections.Generic;

namespace MMO.Common.Operations
{
    /// <summary>
    /// Enter the game world. The response gives the avatar item, its start position, the world
    /// bounds and tile size, and the avatar's equipment by slot.
    /// </summary>
    public class EnterToWorld : BaseOperation
    {
        public override EType OpType { get { return EType.EnterToWorld; } }

        public class Request : OperationData
        {
            public string m_strWorldName;
            public int m_iAccountId;
            public string m_strToken;
        }

        public class Response : OperationData
        {
            public int m_itemId;
            public float m_fPositionX;
            public float m_fPositionY;
            public float m_fPositionZ;
            public string m_strWorldName;

            public float m_fBottomRightX;
            public float m_fBottomRightY;
            public float m_fBottomRightZ;
            public float m_fTopLeftX;
            public float m_fTopLeftY;
            public float m_fTopLeftZ;
            public float m_fTileDimensionsX;
            public float m_fTileDimensionsY;
            public float m_fTileDimensionsZ;

            public Dictionary<int, ItemEquipmentSlotInfo> m_equip;
        }
    }
}
