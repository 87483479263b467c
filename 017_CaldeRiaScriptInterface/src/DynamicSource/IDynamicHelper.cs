/*
 * Declares the helper that a JSON expression receives; it turns a short name into a double.
 */
namespace CaldeRia.ScriptInterface.DynamicSource
{
    public interface IDynamicHelper
    {
        double ExchangeFrom(string shortName);
    }
}
