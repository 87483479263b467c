using System.Collections.Generic;
using CaldeRia.App.ScriptEngine.Scripting;
using CaldeRia.ScriptInterface.DynamicSource;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CaldeRia.Tests.Mining
{
    public class ScriptEngineTests
    {
        private static ScriptEngine<IJsonEval> CreateEngine()
        {
            return new ScriptEngine<IJsonEval>(
                new List<string> { "CaldeRia.ScriptInterface.dll", "Newtonsoft.Json.dll" },
                new List<string> { "Newtonsoft.Json.Linq", "CaldeRia.ScriptInterface.DynamicSource" },
                null,
                "Eval",
                false);
        }

        [Fact]
        public void Run_CompilesScriptOnceAndRunsIt()
        {
            const string code = "public class Eval : IJsonEval { public double? ExecuteJsonExpression(JToken t, IDynamicHelper h) { return (double)t[\"price\"] * 2; } }";
            double? value = null;

            CreateEngine().Run(code, eval => value = eval.ExecuteJsonExpression(JObject.Parse("{\"price\": 1.25}"), null), true);

            Assert.Equal(2.5, value);
        }
    }
}
