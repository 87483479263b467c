/*
 * Outcome of running a script: the stage it reached, the exception text on failure, and, for
 * triggers, the selected miners taken from the original list.
 */
namespace CaldeRia.App.ScriptEngine.Scripting
{
    using System.Collections.Generic;
    using CaldeRia.Infrastructure.Contracts.Miner;

    public class ScriptResult
    {
        #region Constructors and Destructors

        public ScriptResult(ScriptResultType type)
        {
            this.ResultType = type;
        }

        #endregion

        #region Public Properties

        public ScriptResultType ResultType { get; set; }

        public string Error { get; set; }

        public List<MinerBase> MinerList { get; set; }

        #endregion
    }
}
