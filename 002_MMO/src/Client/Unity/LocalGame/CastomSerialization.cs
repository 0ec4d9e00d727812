/*
 * Turns objects into bytes and back with BinaryFormatter. T sets the type that Serialize expects,
 * and it sets the assembly whose types may come back in. Deserialize installs a binder that
 * resolves each type name found in the stream. The binder throws SerializationException for any
 * type its rules reject, which aborts the whole read.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

namespace MMO.Client.Unity.LocalGame
{
    public static class CastomSerialization<T>
    {
        public static byte[] Serialize(object customobject)
        {
            // The cast throws InvalidCastException before anything is written if the object is not
            // a T.
            T opref = (T)customobject;

            var bf = new BinaryFormatter();
            using (var mem = new MemoryStream())
            {
                bf.Serialize(mem, opref);

                return mem.GetBuffer();
            }
        }

        public static object Deserialize(byte[] customobject)
        {
            var bf = new BinaryFormatter();
            bf.Binder = new RestrictedBinder();
            using (var mem = new MemoryStream(customobject))
            {
                return bf.Deserialize(mem);
            }
        }

        private sealed class RestrictedBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // Passing false makes an unknown name yield null instead of throwing, so it is
                // rejected by the same check as a disallowed type.
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                if (type == null || !IsAllowed(type))
                    throw new SerializationException("Type is not allowed: " + typeName);
                return type;
            }

            private static bool IsAllowed(Type type)
            {
                // Arrays are judged by their element type, recursively, so int[][] passes and an
                // array of delegates does not.
                if (type.IsArray)
                    return IsAllowed(type.GetElementType());
                if (typeof(Delegate).IsAssignableFrom(type))
                    return false;
                // Types from T's assembly pass. From the core library only primitives, enums,
                // string, decimal, DateTime and System.Collections.Generic types pass, and every
                // other assembly is refused.
                if (type.Assembly == typeof(T).Assembly)
                    return true;
                if (type.Assembly != typeof(object).Assembly)
                    return false;
                return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)
                    || type == typeof(DateTime) || type.Namespace == "System.Collections.Generic";
            }
        }
    }
}
