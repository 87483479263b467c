/*
 * Action scripts implement this. Execute receives the miners and returns true on success.
 */
using System.Collections.Generic;
using CaldeRia.Infrastructure.Contracts.Miner;

namespace CaldeRia.App.ScriptEngine.Scripting
{
    public interface IUserScriptAction
    {
        #region Public Methods and Operators

        bool Execute(List<IMinerBase> minerList);

        #endregion
    }
}
