using System.Collections.Generic;

namespace MMO.Common.NetData
{
    /// <summary>
    /// Base of every event: the event code is its EDataType, and its public fields cross as in
    /// FieldsMap.
    /// </summary>
    public abstract class Data
    {
        public abstract EDataType Type { get; }

        public byte EventDataId
        {
            get { return (byte)Type; }
        }

        public Dictionary<byte, object> To()
        {
            return FieldsMap.To(this);
        }

        public void From(Dictionary<byte, object> data)
        {
            FieldsMap.From(this, data);
        }
    }
}
