/*
 * Declares saving and loading of untyped objects under a context name and an item name.
 */
namespace CaldeRia.ScriptInterface
{
    public interface IScriptProvider
    {
        object LoadObject(string contextName, string name);

        void SaveObject(string contextName, string name, object value);
    }
}
