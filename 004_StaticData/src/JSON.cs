/*
 * Serializes and parses with Newtonsoft.Json; both settings register the nested VariantConverter,
 * so each Variant<T> member is unwrapped on write and rebuilt on read.
 */
using System;
using Newtonsoft.Json;

namespace Sql2Cs
{
    /// <summary>
    /// Tables as JSON: a Variant column is written as its plain value, or null when IsNull, and a
    /// column that was never filled is left out.
    /// </summary>
    public static class JSON
    {
        /// <summary>
        /// Ignore skips only members that are themselves null; a Variant member still reaches
        /// WriteJson, which may write an explicit null.
        /// </summary>
        static readonly JsonSerializerSettings s_writeSettings = new JsonSerializerSettings
        {
            NullValueHandling = NullValueHandling.Ignore,
            Converters = { new VariantConverter() }
        };
        static readonly JsonSerializerSettings s_readSettings = new JsonSerializerSettings
        {
            Converters = { new VariantConverter() }
        };

        public static string Serialize(object obj)
        {
            return JsonConvert.SerializeObject(obj, s_writeSettings);
        }

        public static T Deserialize<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, s_readSettings);
        }

        class VariantConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType)
            {
                return objectType.IsGenericType && objectType.GetGenericTypeDefinition() == typeof(Variant<>);
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                // T is not known here, so IsNull and Value are read by reflection; Value goes back
                // through the serializer, so converters registered for T still apply.
                Type type = value.GetType();
                if ((bool)type.GetProperty("IsNull").GetValue(value))
                    writer.WriteNull();
                else
                    serializer.Serialize(writer, type.GetProperty("Value").GetValue(value));
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                Type valueType = objectType.GetGenericArguments()[0];
                bool isNull = reader.TokenType == JsonToken.Null;
                // A null token gives default(T) with isNull true: 0 for Variant<int>, null for
                // Variant<string>; any other token is read as T.
                object val = isNull ? (valueType.IsValueType ? Activator.CreateInstance(valueType) : null) : serializer.Deserialize(reader, valueType);
                // Needs a public Variant<T> constructor taking the value and the null flag in that
                // order.
                return Activator.CreateInstance(objectType, val, isNull);
            }
        }
    }
}
