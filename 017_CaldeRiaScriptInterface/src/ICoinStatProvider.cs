/*
 * Declares one setter that records difficulty, reward and BTC value for a coin, keyed by its short
 * name.
 */
namespace CaldeRia.ScriptInterface
{
    public interface ICoinStatProvider
    {
        void SetProperties(string coinShortName, double difficulty, double reward, double valueBtc);
    }
}
