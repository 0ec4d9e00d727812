using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace MMO.Common
{
    /// <summary>
    /// Public instance fields as byte keys 1..n: base class fields first, each class in declaration
    /// order. Values cross as they are.
    /// </summary>
    internal static class FieldsMap
    {
        static List<FieldInfo> Fields(Type type)
        {
            var fields = new List<FieldInfo>();
            for (Type t = type; t != null; t = t.BaseType)
                fields.InsertRange(0, t.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly).OrderBy(f => f.MetadataToken));
            return fields;
        }

        public static Dictionary<byte, object> To(object obj)
        {
            var data = new Dictionary<byte, object>();
            var fields = Fields(obj.GetType());
            for (int i = 0; i < fields.Count; i++)
                data[(byte)(i + 1)] = fields[i].GetValue(obj);
            return data;
        }

        public static void From(object obj, Dictionary<byte, object> data)
        {
            var fields = Fields(obj.GetType());
            object val;
            for (int i = 0; i < fields.Count; i++)
            {
                if (data.TryGetValue((byte)(i + 1), out val))
                    fields[i].SetValue(obj, val);
            }
        }
    }
}
