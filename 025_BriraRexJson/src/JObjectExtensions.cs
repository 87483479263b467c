/*
 * Extension methods that fetch a token from a JObject by SelectToken path and convert it to a
 * primitive type.
 */
using Newtonsoft.Json.Linq;

namespace BriraRex.Json
{
    public static class JObjectExtensions
    {
        public static double GetDouble(this JObject jObj, string tokenName)
        {
            // A JSON null becomes 0.0 here instead of reaching the double conversion.
            if (jObj.SelectToken(tokenName).Type == JTokenType.Null)
            {
                return 0.0;
            }
            return jObj.SelectToken(tokenName).Value<double>();
        }

        public static int GetInt32String(this JObject jObj, string tokenName)
        {
            int result = 0;
            // TryParse sets result to 0 on failure, so "42" yields 42 while "abc" or a null token
            // yields 0 instead of throwing.
            int.TryParse(jObj.SelectToken(tokenName).Value<string>(), out result);
            return result;
        }

        public static long GetLong(this JObject jObj, string tokenName)
        {
            return jObj.SelectToken(tokenName).Value<long>();
        }

        public static int GetInt(this JObject jObj, string tokenName)
        {
            return jObj.SelectToken(tokenName).Value<int>();
        }

        public static float GetFloat(this JObject jObj, string tokenName)
        {
            return jObj.SelectToken(tokenName).Value<float>();
        }

        public static string GetString(this JObject jObj, string tokenName)
        {
            return jObj.SelectToken(tokenName).Value<string>();
        }
    }
}
