using System;
using CaldeRia.Infrastructure.Contracts.Pool;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CaldeRia.Infrastructure.JsonConverters
{
    /// <summary>
    /// JSON converter to serialize pools in the proper class
    /// Needed since PoolBase is a base class, and we need to convert to its decendants appropriately
    /// </summary>
    public class PoolBaseConverter : JsonConverter
    {
        /// <summary>
        /// We can only handle PoolBase and its decendants
        /// </summary>
        /// <param name="objectType"></param>
        /// <returns></returns>
        public override bool CanConvert(Type objectType)
        {
            return typeof(PoolBase).IsAssignableFrom(objectType);
        }

        /// <summary>
        /// The "type" property decides between a single pool and a group pool.
        /// </summary>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            PoolBase pool;

            var jObject = JObject.Load(reader);
            // A missing "type" gives null, which matches neither branch.
            var type = jObject["type"]?.ToObject<PoolType>();
            if (type == PoolType.Single)
            {
                pool = new SinglePool();
            }
            else
            if (type == PoolType.Group)
            {
                pool = new GroupPool();
            }
            else
                return null;

            serializer.Populate(jObject.CreateReader(), pool);
            return pool;
        }

        public override bool CanWrite => false;

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotImplementedException();
        }
    }
}
