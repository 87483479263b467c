/*
 * Ordered stages; results start at ParseError and advance as each stage passes.
 */
namespace CaldeRia.App.ScriptEngine.Scripting
{
    public enum ScriptResultType
    {
        ParseError,

        RunError,

        UserResultError,

        Success
    }
}
