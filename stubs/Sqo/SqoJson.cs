// Stand-in for Siaqodb's file format (namespace Sqo): how the Siaqodb stand-in writes its objects.
// JSON with type names and object references (so two stored objects that point to the same entity
// point to the same instance again after loading), and DateTime kept to the tick with its Kind.
using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;

namespace Sqo
{
    internal static class SqoJson
    {
        public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Auto,
            PreserveReferencesHandling = PreserveReferencesHandling.Objects,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            DateParseHandling = DateParseHandling.None,
            ReferenceLoopHandling = ReferenceLoopHandling.Serialize,
            Formatting = Formatting.Indented,
            Converters = { new TickDateTimeConverter() },
        };

        /// <summary>The database file: the stored objects in insertion order and the OIDs handed out.</summary>
        public sealed class StoreFile
        {
            public Dictionary<string, int> LastOids;
            public List<object> Objects;
        }

        /// <summary>Writes a DateTime as "ticks:kind", so it reads back equal to the tick.</summary>
        private sealed class TickDateTimeConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType)
            {
                return objectType == typeof(DateTime) || objectType == typeof(DateTime?);
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                if (value == null)
                {
                    writer.WriteNull();
                    return;
                }
                var d = (DateTime)value;
                writer.WriteValue(d.Ticks.ToString(CultureInfo.InvariantCulture) + ":" + d.Kind);
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                if (reader.TokenType == JsonToken.Null)
                {
                    if (objectType == typeof(DateTime?))
                        return null;
                    throw new JsonSerializationException("null for a DateTime");
                }
                var text = Convert.ToString(reader.Value, CultureInfo.InvariantCulture);
                int colon = text.IndexOf(':');
                long ticks = long.Parse(colon < 0 ? text : text.Substring(0, colon), CultureInfo.InvariantCulture);
                var kind = colon < 0 ? DateTimeKind.Unspecified : (DateTimeKind)Enum.Parse(typeof(DateTimeKind), text.Substring(colon + 1));
                return new DateTime(ticks, kind);
            }
        }
    }
}
