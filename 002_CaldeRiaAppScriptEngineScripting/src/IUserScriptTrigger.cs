/*
 * Trigger scripts implement this. Check receives copies of the miners and returns those it
 * selects.
 */
using System.Collections.Generic;
using CaldeRia.Infrastructure.Contracts.Miner;

namespace CaldeRia.App.ScriptEngine.Scripting
{
    public interface IUserScriptTrigger
    {
        #region Public Methods and Operators

        List<IMinerBase> Check(List<IMinerBase> minerList);
        #endregion
    }
}
