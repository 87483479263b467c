/*
 * Serializes with camel-cased names and clears each property's ignored flag, so members marked
 * [JsonIgnore] are still written and read.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Reflection;

namespace BriraRex.Json
{
    public class AllPropertiesResolver : CamelCasePropertyNamesContractResolver
    {
        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            JsonProperty property = base.CreateProperty(member, memberSerialization);
            // Runs after the base resolver, overriding whatever ignore decision it made.
            property.Ignored = false;
            return property;
        }
    }
}
