/*
 * Factory that creates an IScriptManager, from the script engine namespace, for a given list of
 * MinerBase miners.
 */
using CaldeRia.ScriptInterface;
using CaldeRia.App.ScriptEngine.Scripting;
using CaldeRia.Infrastructure.Contracts.Miner;
using System.Collections.Generic;

namespace CaldeRia.App.Shared.Intelligence.Scripting
{
    public interface IScriptManagerFactory
    {
        IScriptManager Create(List<MinerBase> minerList);
    }
}
