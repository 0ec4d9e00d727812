using System.Collections.Generic;

namespace MMO.Common.NetData
{
    /// <summary>
    /// The parameters of one received event, read back as the Data the handler expects.
    /// </summary>
    public class EventDataReader
    {
        Dictionary<byte, object> m_parameters;

        public EventDataReader(Dictionary<byte, object> parameters)
        {
            m_parameters = parameters;
        }

        public T Read<T>() where T : Data, new()
        {
            T data = new T();
            data.From(m_parameters);
            return data;
        }
    }
}
