using System.Collections.Generic;
using CaldeRia.App.ScriptEngine.Scripting;
using CaldeRia.Infrastructure.Contracts.Miner;
using Xunit;

namespace CaldeRia.Tests.Mining
{
    public class ScriptManagerTests
    {
        private sealed class TriggerScript : IScriptContainer<IUserScriptTrigger>
        {
            public string Script { get; set; }

            public string ClassName => "PickEnabled";

            public string InterfaceName => "CaldeRia.App.ScriptEngine.Scripting.IUserScriptTrigger";
        }

        private static ScriptManager CreateManager(out MinerBase enabled)
        {
            enabled = new ExternalMiner { ID = 7, Enabled = true };
            var disabled = new ExternalMiner { ID = 8, Enabled = false };
            return new ScriptManager(new List<MinerBase> { enabled, disabled }, null);
        }

        [Fact]
        public void ExecuteTrigger_RunsScriptOnCopies_AndGivesTheOriginalMinersItPicked()
        {
            var manager = CreateManager(out MinerBase enabled);
            var script = new TriggerScript { Script = "public class PickEnabled { public List<IMinerBase> Check(List<IMinerBase> miners) { return miners.Where(m => m.Enabled).ToList(); } }" };

            ScriptResult result = manager.ExecuteTrigger(script);

            Assert.Equal(ScriptResultType.Success, result.ResultType);
            Assert.Same(enabled, Assert.Single(result.MinerList));
        }

        [Fact]
        public void Validate_BrokenScript_GivesCompilerErrors()
        {
            var manager = CreateManager(out _);
            var script = new TriggerScript { Script = "public class PickEnabled { public List<IMinerBase> Check(List<IMinerBase> miners) { return miners.Nope(); } }" };

            var ex = Assert.Throws<ScriptCompilerException>(() => manager.Validate(script));

            Assert.Contains("Nope", ex.GetDisplayError(true));
        }
    }
}
