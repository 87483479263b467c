/*
 * Contract for compiling a script container and running it as an action or a trigger. Validate
 * only compiles, so compile errors surface there.
 */
namespace CaldeRia.App.ScriptEngine.Scripting
{
    public interface IScriptManager
    {
        ScriptResult ExecuteAction<T>(IScriptContainer<T> scriptContainer) where T : class, IUserScriptAction;

        #region Public Methods and Operators

        ScriptResult ExecuteTrigger<T>(IScriptContainer<T> scriptContainer) where T : class, IUserScriptTrigger;

        void Validate<T>(IScriptContainer<T> scriptContainer) where T : class;

        #endregion
    }
}
