using System.Collections.Generic;
using CaldeRia.App.ScriptEngine.Scripting;
using CaldeRia.Infrastructure.Contracts.Status;
using CaldeRia.Infrastructure.Contracts.Status.System;
using CaldeRia.ScriptInterface.ProgressField;
using Xunit;

namespace CaldeRia.Tests.Scripts
{
    /// <summary> A progress-field line as the progress-field manager compiles it: a method over the status parts by name. </summary>
    public class ProgressLineTests
    {
        private static ScriptEngine<IProgressEval> CreateEngine()
        {
            return new ScriptEngine<IProgressEval>(
                new List<string> { LanguageReference.ProgressField_Interface, LanguageReference.MinerStatus },
                new List<string> { LanguageReference.AppScriptingProgressField, LanguageReference.InfraContractStatus, LanguageReference.InfraContractStatusSystem },
                null,
                LanguageReference.ProgressField_Interface_IProgressEval,
                true);
        }

        private static string Line(string code)
        {
            return "public string RunnableProgressField() { " + code + " }";
        }

        [Fact]
        public void LineReadsTheStatusPartsByName_AndABrokenLineGivesItsErrors()
        {
            var engine = CreateEngine();
            string text = null;
            engine.Run(Line("return \"A:\" + status.Accepted + \" D:\" + deviceStatusList.Count;"), eval =>
                text = eval.Get(new MinerStatus { Accepted = 5 }, new List<DeviceStatus> { new DeviceStatus(), new DeviceStatus() }, new StatsStatus(), new ConfigStatus(), new SystemStatus(), new AsicStatus(), null));
            Assert.Equal("A:5 D:2", text);

            var error = Assert.Throws<ScriptCompilerException>(() => CreateEngine().Load(Line("return status.Acepted.ToString();")));
            Assert.Contains("Acepted", error.GetDisplayError(false));
        }
    }
}
