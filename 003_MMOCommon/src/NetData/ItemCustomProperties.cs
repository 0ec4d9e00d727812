using System.Collections.Generic;

namespace MMO.Common.NetData
{
    /// <summary>
    /// Named item properties; values keep their own type (boxed int, string, Vec4...).
    /// </summary>
    public class ItemCustomProperties
    {
        public Dictionary<string, object> m_values = new Dictionary<string, object>();

        public void SetInt(string name, int value)
        {
            m_values[name] = value;
        }
    }
}
