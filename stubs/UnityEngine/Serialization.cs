// Stand-in for the Unity engine (UnityEngine): the serializer behind Instantiate, AddComponent and Resources.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace UnityEngine
{
    internal static class Serialization
    {
        // Fields of these types are the engine's own bookkeeping, never copied.
        private static readonly HashSet<Type> s_stop = new HashSet<Type>
        {
            typeof(object), typeof(ValueType), typeof(Object), typeof(Component), typeof(Behaviour),
            typeof(MonoBehaviour), typeof(Transform), typeof(ScriptableObject),
        };
        private static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();

        internal static object New(Type type) =>
            type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);

        // The fields Unity serializes: public or [SerializeField], not [NonSerialized], of a serializable type.
        // Engine types (this assembly) keep all such fields, private ones too.
        private static FieldInfo[] Fields(Type type)
        {
            if (s_fields.TryGetValue(type, out FieldInfo[] fields))
                return fields;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && !s_stop.Contains(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (!f.IsInitOnly && !f.IsNotSerialized && IsSerializable(f.FieldType)
                        && (f.IsPublic || f.IsDefined(typeof(SerializeField)) || t.Assembly == typeof(Object).Assembly))
                        list.Add(f);
                }
            }
            return s_fields[type] = list.ToArray();
        }

        private static bool IsSerializable(Type t)
        {
            // Any struct counts as serializable here. Unity needs [Serializable] on a custom
            // struct and serializes nothing of a struct without it, apart from its own types such
            // as Vector3.
            if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
                return true;
            if (t.IsArray)
                return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            if (t.IsGenericType)
                return t.GetGenericTypeDefinition() == typeof(List<>) && IsSerializable(t.GetGenericArguments()[0]);
            return t.IsClass && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly;
        }

        // Copies serialized fields; references found in map (the cloned tree) point to the copies.
        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in Fields(src.GetType()))
                f.SetValue(dst, Copy(f.GetValue(src), map));
        }

        private static object Copy(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map != null && map.TryGetValue(o, out Object copy) ? copy : o;
                case string _:
                    return value;
                case Array array:
                    Array newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                        newArray.SetValue(Copy(array.GetValue(i), map), i);
                    return newArray;
                case IList list:
                    var newList = (IList)New(value.GetType());
                    foreach (object item in list)
                        newList.Add(Copy(item, map));
                    return newList;
            }
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum)
                return value;
            object result = t.IsValueType ? value : New(t);
            CopyFields(value, result, map);
            return result;
        }

        // Unity's serializer leaves no serialized array, list, string or [Serializable] object null in a script.
        internal static void InitDefaults(object obj, int depth = 0)
        {
            if (depth > 7 || obj.GetType().Assembly == typeof(Object).Assembly)
                return;
            foreach (FieldInfo f in Fields(obj.GetType()))
            {
                Type t = f.FieldType;
                if (t.IsValueType || typeof(Object).IsAssignableFrom(t) || f.GetValue(obj) != null)
                    continue;
                object value = t == typeof(string) ? "" : t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : New(t);
                if (!t.IsArray && !t.IsGenericType && t != typeof(string))
                    InitDefaults(value, depth + 1);
                f.SetValue(obj, value);
            }
        }

        // Sets the named fields (or settable properties) of obj from a JSON object in JsonUtility shape.
        internal static void Fill(object obj, JsonElement fields, Func<JsonElement, Type, Object> reference)
        {
            foreach (JsonProperty p in fields.EnumerateObject())
            {
                FieldInfo f = null;
                for (Type t = obj.GetType(); t != null && f == null; t = t.BaseType)
                    f = t.GetField(p.Name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                PropertyInfo prop = f == null ? obj.GetType().GetProperty(p.Name) : null;
                if (f != null)
                    f.SetValue(obj, Read(p.Value, f.FieldType, reference));
                else if (prop != null && prop.CanWrite)
                    prop.SetValue(obj, Read(p.Value, prop.PropertyType, reference));
                else
                    Debug.LogWarning("Resources: " + obj.GetType().FullName + " has no field '" + p.Name + "'");
            }
        }

        private static object Read(JsonElement e, Type t, Func<JsonElement, Type, Object> reference)
        {
            if (e.ValueKind == JsonValueKind.Null)
                return null;
            if (typeof(Object).IsAssignableFrom(t))
                return reference(e, t);
            if (t == typeof(string))
                return e.GetString();
            if (t == typeof(bool))
                return e.GetBoolean();
            if (t.IsEnum)
                return e.ValueKind == JsonValueKind.String ? Enum.Parse(t, e.GetString()) : Enum.ToObject(t, e.GetInt64());
            if (t.IsPrimitive)
                return Convert.ChangeType(e.GetDouble(), t);
            if (t.IsArray)
            {
                object[] items = e.EnumerateArray().Select(x => Read(x, t.GetElementType(), reference)).ToArray();
                Array array = Array.CreateInstance(t.GetElementType(), items.Length);
                Array.Copy(items, array, items.Length);
                return array;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)New(t);
                foreach (JsonElement x in e.EnumerateArray())
                    list.Add(Read(x, t.GetGenericArguments()[0], reference));
                return list;
            }
            object obj = New(t);
            InitDefaults(obj);
            Fill(obj, e, reference);
            return obj;
        }
    }
}
