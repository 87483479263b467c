/*
 * Reads JSON into an AbCommand or its fan-curve subtype, chosen by the object's Type field, and
 * refuses to serialize.
 */
using System;
using CaldeRia.Infrastructure.Contracts.Clocking;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CaldeRia.Infrastructure.JsonConverters
{
    public class AbCommandConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return typeof(AbCommand).IsAssignableFrom(objectType);
        }
        
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            JObject jo = JObject.Load(reader);
            // A missing Type yields null, which falls to the default branch and produces a plain
            // AbCommand.
            var type = jo["Type"]?.ToObject<AbSettingsType>();
            AbCommand result;
            switch (type)
            {
                case AbSettingsType.FanCurve:
                    result = new AbCommandFanCurve();
                    break;
                default:
                    result = new AbCommand();
                    break;
            }

            // Fills the already chosen instance from the buffered JObject, so the subtype's own
            // properties are also set.
            serializer.Populate(jo.CreateReader(), result);
            return result;
        }

        /// <summary>
        /// False tells Json.NET not to use this converter when writing, so the serializer never
        /// calls WriteJson.
        /// </summary>
        public override bool CanWrite { get { return false; } }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotImplementedException("Attempt to serialize an abstract command");
        }
    }
}
