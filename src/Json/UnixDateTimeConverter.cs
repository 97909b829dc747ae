using System;
using Newtonsoft.Json;

namespace Jalrelix.EPiServer.Json
{
    /// <summary>
    /// Reads and writes a time as Unix time, the seconds since 1970-01-01 UTC; read times are local.
    /// </summary>
    public class UnixDateTimeConverter : JsonConverter
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof (DateTime);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            return Epoch.AddSeconds(Convert.ToDouble(reader.Value)).ToLocalTime();
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue((long) ((DateTime) value).ToUniversalTime().Subtract(Epoch).TotalSeconds);
        }
    }
}
