using System;
using System.Diagnostics;

namespace GARVARO.Infrastructure.Utils
{
    public static class LaunchHelper
    {
        /// <summary> Opens a web address or file with its program; failures are logged. </summary>
        public static bool SafeStart(string target, string arguments = null)
        {
            try
            {
                Process.Start(new ProcessStartInfo(target, arguments ?? string.Empty) { UseShellExecute = true });
                return true;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, true, "SafeStart " + target);
                return false;
            }
        }
    }
}
