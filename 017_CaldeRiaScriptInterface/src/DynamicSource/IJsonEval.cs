/*
 * Declares an evaluator that computes a nullable number from a JSON token, using an IDynamicHelper
 * for lookups.
 */
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace CaldeRia.ScriptInterface.DynamicSource
{
    [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = true)]
    public interface IJsonEval
    {
        double? ExecuteJsonExpression(JToken jObj, IDynamicHelper helper);
    }
}
