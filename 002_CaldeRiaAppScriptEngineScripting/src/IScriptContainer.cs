/*
 * Two container contracts. The first holds a script with its description and template and runs it
 * against miners itself. The generic one gives the script text, class name and interface name,
 * which ScriptManager splices together before compiling.
 */
namespace CaldeRia.App.ScriptEngine.Scripting
{
    public interface IScriptContainer
    {
        #region Public Properties

        string Script { get; set; }

        string Description { get; set; }

        string Template { get; }

        #endregion

        #region Public Methods and Operators

        ScriptResult ExecuteWithResult(System.Collections.Generic.List<CaldeRia.Infrastructure.Contracts.Miner.MinerBase> minerList);

        #endregion
    }

    public interface IScriptContainer<TClientInterface>
    {
        #region Public Properties

        string Script { get; set; }

        string ClassName { get; }

        string InterfaceName { get; }

        #endregion
    }
}
