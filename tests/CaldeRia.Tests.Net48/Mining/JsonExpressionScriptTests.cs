using System.Collections.Generic;
using CaldeRia.App.ScriptEngine.Scripting;
using CaldeRia.ScriptInterface.DynamicSource;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CaldeRia.Tests.Mining
{
    /// <summary> The engine in the form the dynamic coin values use: a method body over "token" and "helper". </summary>
    public class JsonExpressionScriptTests
    {
        private static ScriptEngine<IJsonEval> CreateEngine(bool waitIfFailed)
        {
            return new ScriptEngine<IJsonEval>(
                new List<string> { "CaldeRia.ScriptInterface.dll", "Newtonsoft.Json.dll" },
                new List<string> { "Newtonsoft.Json.Linq;", "CaldeRia.ScriptInterface;" },
                new List<string> { "token", "helper" },
                "return (double?)({expression}) - ({additionalExpression});",
                waitIfFailed);
        }

        private static double? Evaluate(ScriptEngine<IJsonEval> engine, string expression)
        {
            double? value = null;
            string script = engine.DefaultScript.Replace("{expression}", expression).Replace("{additionalExpression}", "0.5");
            engine.Run(script, eval => value = eval.ExecuteJsonExpression(JObject.Parse("{\"data\":{\"price\":2}}"), null));
            return value;
        }

        [Fact]
        public void Run_AfterAFailedScript_WaitsBeforeCompilingAgain()
        {
            var engine = CreateEngine(true);

            Assert.Null(Evaluate(engine, "token[\"data\"].Nope()"));
            Assert.Null(Evaluate(engine, "(double)token[\"data\"][\"price\"]"));
        }
    }
}
