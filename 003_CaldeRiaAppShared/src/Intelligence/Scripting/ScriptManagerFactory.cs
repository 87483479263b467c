using CaldeRia.ScriptInterface;
using CaldeRia.App.ScriptEngine.Scripting;
using CaldeRia.Infrastructure.Contracts.Miner;
using System.Collections.Generic;

namespace CaldeRia.App.Shared.Intelligence.Scripting
{
    /// <summary>
    /// Creates the script manager the rule script triggers and actions run through, over the given miners,
    /// with the context the scripts reach the program by.
    /// </summary>
    public class ScriptManagerFactory : IScriptManagerFactory
    {
        private readonly ContextProvider context;

        public ScriptManagerFactory(ContextProvider context)
        {
            this.context = context;
        }

        public IScriptManager Create(List<MinerBase> minerList)
        {
            return new ScriptManager(minerList, this.context);
        }
    }
}
