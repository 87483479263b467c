using System;
using CaldeRia.App.ScriptEngine.Scripting;
using CaldeRia.App.Shared.Intelligence.Scripting;
using CaldeRia.Infrastructure.Contracts.Audit;
using CaldeRia.Localization;
using GARVARO.Infrastructure;

namespace CaldeRia.App.Shared.Rules.RuleAction
{
    /// <summary>
    /// An action written by the user in C#: a class UserScriptAction whose Execute method is run
    /// on the triggered miners. The script is compiled on each run.
    /// </summary>
    [Serializable]
    public class ScriptAction : RuleActionBase, IScriptContainer<IUserScriptAction>
    {
        public ScriptAction()
            : base()
        {
        }

        public ScriptAction(ScriptAction copy)
            : base(copy)
        {
            this.Script = copy.Script;
        }

        public string Script { get; set; }

        public string ClassName => "UserScriptAction";

        public string InterfaceName => typeof(IUserScriptAction).FullName;

        public override object Clone()
        {
            return new ScriptAction(this);
        }

        public override string GetDescription()
        {
            return Loc.GetString("ScriptActionDescription");
        }

        public override bool Execute(TriggeredMinerList inputList, RuleBase rule, AuditUser auditUser)
        {
            var scriptManager = ObjectContainer.Get<IScriptManagerFactory>().Create(inputList.ToMinerList());
            ScriptResult result = scriptManager.ExecuteAction(this);

            if (result.ResultType != ScriptResultType.Success)
            {
                Logger.LogWarning("Script action of " + rule.GetDescription() + " failed: " + result.ResultType + " " + result.Error);
                return false;
            }

            return true;
        }
    }
}
