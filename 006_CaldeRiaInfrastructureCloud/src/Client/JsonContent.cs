using System.Net.Http;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace CaldeRia.Infrastructure.Cloud.Client
{
    public class JsonContent : StringContent
    {
        public JsonContent(string content, Encoding encoding )
            : base(content, encoding, "application/json")
        {

        }

        /// <summary>
        /// Serializes with camelCase property names, so a property Hostname is sent as "hostname".
        /// </summary>
        public JsonContent(object content, Encoding encoding )
            : base(ToJson(content), encoding, "application/json")
        {

        }

        private static string ToJson(object o)
        {
            return JsonConvert.SerializeObject(o, new JsonSerializerSettings
            {
                ContractResolver = new CamelCasePropertyNamesContractResolver()
            });
        }
    }
}
