/*
 * Deserializes JSON into the MessageBase subclass named by the "messageType" property. It loads
 * the object, creates an empty instance of the matching class and populates it from the buffered
 * JSON. A missing or unmatched type produces a plain MessageBase, so the shared fields are still
 * read. The converter is read-only; writing uses default serialization.
 */
using System;
using CaldeRia.Infrastructure.Contracts.Messages;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CaldeRia.Infrastructure.JsonConverters
{
    /// <summary>
    /// JSON converter to serialize messages in the proper class
    /// Needed since MessageBase is a base class, and we need to convert to its decendants appropriately
    /// </summary>
    public class MessageBaseConverter : JsonConverter
    {
        /// <summary>
        /// We can only handle MessageBase and its decendants
        /// </summary>
        /// <param name="objectType"></param>
        /// <returns></returns>
        public override bool CanConvert(Type objectType)
        {
            return typeof(MessageBase).IsAssignableFrom(objectType);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            MessageBase message;

            JObject jObject = JObject.Load(reader);
            var type = jObject["messageType"]?.ToObject<MessageType>();
            // A null type, from a missing property, matches no case and reaches default, as does
            // any MessageType value without a case.
            switch (type)
            {
                case MessageType.Benchmark:
                    message = new BenchmarkMessage();
                    break;
                case MessageType.Diagnostics:
                    message = new DiagnosticsMessage();
                    break;
                case MessageType.GpuDiagnostics:
                    message = new GpuDiagnosticsMessage();
                    break;
                case MessageType.MinerHelp:
                    message = new MinerHelpMessage();
                    break;
                case MessageType.ApiReport:
                    message = new ApiReportMessage();
                    break;
                case MessageType.ExecuteApiResponse:
                    message = new ExecuteApiResponseMessage();
                    break;
                default:
                    message = new MessageBase();
                    break;
            }
            // Populate needs a new reader because JObject.Load has already consumed the original
            // one.
            serializer.Populate(jObject.CreateReader(), message);
            return message;
        }

        public override bool CanWrite => false;

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotImplementedException();
        }
    }
}
