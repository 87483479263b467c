using System.Collections.Concurrent;
using CaldeRia.ScriptInterface;

namespace CaldeRia.App.Shared.Intelligence.Scripting.Providers
{
    /// <summary>
    /// Values a script keeps between its runs, by context and name, for as long as the program runs.
    /// </summary>
    public class ScriptProvider : IScriptProvider
    {
        private static readonly ConcurrentDictionary<string, object> objects = new ConcurrentDictionary<string, object>();

        public object LoadObject(string contextName, string name)
        {
            object value;
            return objects.TryGetValue(contextName + "|" + name, out value) ? value : null;
        }

        public void SaveObject(string contextName, string name, object value)
        {
            objects[contextName + "|" + name] = value;
        }
    }
}
