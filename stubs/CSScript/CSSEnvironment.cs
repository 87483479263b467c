// Replacement for CS-Script's CSSEnvironment: the folder compiled scripts use for their temporary files.
namespace csscript
{
    public static class CSSEnvironment
    {
        internal static string ScriptTempDir { get; private set; }

        public static void SetScriptTempDir(string path)
        {
            ScriptTempDir = path;
        }
    }
}
