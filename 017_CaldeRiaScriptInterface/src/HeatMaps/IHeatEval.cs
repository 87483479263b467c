/*
 * Declares two evaluators over an IHeatExpressionContext with the same method name. One returns a
 * nullable integer and the other returns a string.
 */
using System.Reflection;

namespace CaldeRia.ScriptInterface.HeatMaps
{
    [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = true)]
    public interface IHeatEval
    {
        int? ExecuteHeatExpression(IHeatExpressionContext expr);
    }

    [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = true)]
    public interface IHeatEvalStr
    {
        string ExecuteHeatExpression(IHeatExpressionContext expr);
    }
}
