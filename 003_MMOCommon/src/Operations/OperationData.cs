using System.Collections.Generic;

namespace MMO.Common.Operations
{
    /// <summary>
    /// Base of every Request and Response; all public fields cross, keyed as in FieldsMap.
    /// </summary>
    public abstract class OperationData
    {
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
