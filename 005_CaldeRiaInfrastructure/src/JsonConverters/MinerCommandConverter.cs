using System;
using CaldeRia.Infrastructure.Contracts.Commands;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CaldeRia.Infrastructure.JsonConverters
{
    /// <summary>
    /// JSON converter to serialize commands in the proper class
    /// Needed since MinerCommand is a base class, and we need to convert to its decendants appropriately
    /// </summary>
    public class MinerCommandConverter : JsonConverter
    {
        /// <summary>
        /// We can only handle MinerCommand and its decendants
        /// </summary>
        /// <param name="objectType"></param>
        /// <returns></returns>
        public override bool CanConvert(Type objectType)
        {
            return typeof(MinerCommand).IsAssignableFrom(objectType);
        }

        /// <summary>
        /// Chooses the concrete command class from "commandType" and then binds the rest of the
        /// object onto it.
        /// </summary>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            MinerCommand minerCommand;

            var jObject = JObject.Load(reader);
            var type = jObject["commandType"]?.ToObject<MinerCommandType>();
            // Both a missing type and an unlisted one produce a plain MinerCommand, so reading
            // never fails here on the type alone.
            if (type != null)
            {
                // New MinerCommandType values need a case here, or their extra properties are lost
                // when read back.
                switch (type)
                {
                    case MinerCommandType.PoolCommand:
                        minerCommand = new PoolCommand();
                        break;
                    case MinerCommandType.DeviceCommand:
                        minerCommand = new DeviceCommand();
                        break;
                    case MinerCommandType.Benchmark:
                        minerCommand = new BenchmarkCommand();
                        break;
                    default:
                        minerCommand = new MinerCommand();
                        break;
                }
            }
            else
                minerCommand = new MinerCommand();
            // Populate reuses the chosen instance so that this converter is not re-entered for it.
            serializer.Populate(jObject.CreateReader(), minerCommand);
            return minerCommand;
        }

        public override bool CanWrite => false;

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotImplementedException();
        }
    }
}
