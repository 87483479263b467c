using System.Collections.Generic;
using BriraRex.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CaldeRia.Tests.Shared
{
    public class JsonHelperTests
    {
        [Fact]
        public void PoolRepliesReadMissingOrBadNumbersAsZero()
        {
            dynamic reply = JObject.Parse("{\"balance\":\"0.25\",\"paid\":null,\"due\":\"null\",\"bad\":\"abc\",\"blocks\":12,\"list\":[1]}");

            Assert.Equal(0.25, JsonHelper.SafeGetDouble(reply.balance));
            Assert.Equal(12, JsonHelper.SafeGetInt(reply.blocks));
            Assert.Equal(0.0, JsonHelper.SafeGetDouble(reply.paid));
            Assert.Equal(0.0, JsonHelper.SafeGetDouble(reply.due));
            Assert.Equal(0.0, JsonHelper.SafeGetDouble(reply.bad));
            Assert.Equal(0.0, JsonHelper.SafeGetDouble(reply.list));
            Assert.Equal(0.0, JsonHelper.SafeGetDouble(reply.missing));
        }

        [Fact]
        public void FormattedJsonCamelCasesNamesButKeepsDictionaryKeys()
        {
            var value = new { TotalHash = 5, PerWorker = new Dictionary<string, int> { { "Rig-A", 1 } } };

            string json = JsonHelper.SerializeJsonFormatted(value);

            Assert.Contains("\"totalHash\": 5", json);
            Assert.Contains("\"Rig-A\": 1", json);
        }
    }
}
