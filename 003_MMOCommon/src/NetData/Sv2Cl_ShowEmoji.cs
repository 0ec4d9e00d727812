/*
 * Server message telling clients to show an emoji over an item.
 */
namespace MMO.Common.NetData
{
    public class Sv2Cl_ShowEmoji : Data
    {
        public int m_itemId;
        public string m_emoji;

        public override EDataType Type { get { return EDataType.Sv2Cl_ShowEmoji; } }
    }
}
