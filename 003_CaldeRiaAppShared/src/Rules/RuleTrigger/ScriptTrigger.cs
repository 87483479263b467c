using System;
using System.Linq;
using CaldeRia.App.ScriptEngine.Scripting;
using CaldeRia.App.Shared.Intelligence.Scripting;
using CaldeRia.Localization;
using GARVARO.Infrastructure;

namespace CaldeRia.App.Shared.Rules.RuleTrigger
{
    /// <summary>
    /// A trigger written by the user in C#: a class UserScriptTrigger whose Check method returns
    /// the miners that match. The script is compiled on each check.
    /// </summary>
    [Serializable]
    public class ScriptTrigger : RuleTriggerBase, IScriptContainer<IUserScriptTrigger>
    {
        public ScriptTrigger()
        {
        }

        public ScriptTrigger(ScriptTrigger copy)
        {
            this.ID = copy.ID;
            this.Script = copy.Script;
        }

        public string Script { get; set; }

        public string ClassName => "UserScriptTrigger";

        public string InterfaceName => typeof(IUserScriptTrigger).FullName;

        public override object Clone()
        {
            return new ScriptTrigger(this);
        }

        public override string GetDescription()
        {
            return Loc.GetString("ScriptTriggerDescription");
        }

        public override TriggeredMinerList Check(TriggeredMinerList inputList)
        {
            var scriptManager = ObjectContainer.Get<IScriptManagerFactory>().Create(inputList.ToMinerList());
            ScriptResult result = scriptManager.ExecuteTrigger(this);

            if (result.ResultType != ScriptResultType.Success || result.MinerList == null)
            {
                Logger.LogWarning("Script trigger failed: " + result.ResultType + " " + result.Error);
                return new TriggeredMinerList();
            }

            return new TriggeredMinerList(inputList.Where(d => result.MinerList.Exists(m => m.ID == d.Miner.ID)));
        }
    }
}
