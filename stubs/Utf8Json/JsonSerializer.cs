// Stand-in for the Utf8Json serializer's JsonSerializer.Serialize that 003's cloud manager calls: the
// object as UTF-8 JSON, written by Newtonsoft.Json.
using System.Text;
using Newtonsoft.Json;

namespace Utf8Json
{
    public static class JsonSerializer
    {
        public static byte[] Serialize<T>(T value)
        {
            return Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(value));
        }
    }
}
