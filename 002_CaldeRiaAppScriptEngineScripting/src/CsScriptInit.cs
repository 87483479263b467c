/*
 * Points the script library's temporary directory at a "cs" folder under the local data path,
 * creating the folder when missing. Any exception is logged, not thrown, so setup failures never
 * reach the caller.
 */
namespace CaldeRia.App.ScriptEngine.Scripting
{
    using System;
    using System.IO;
    using GARVARO.Infrastructure;

    public class CsScriptInit
    {
        #region Public Methods and Operators

        public static void SetupTempPath()
        {
            try
            {
                var tempPath = Path.Combine(ObjectContainer.Get<IStorageManager>().GetLocalDataPath(), "cs");
                if (!Directory.Exists(tempPath))
                {
                    Directory.CreateDirectory(tempPath);
                }

                csscript.CSSEnvironment.SetScriptTempDir(tempPath);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, true);
            }
        }

        #endregion
    }
}
