using System;
using System.Runtime.InteropServices;
using System.Security.Principal;

namespace GARVARO.Infrastructure.Utils
{
    public static class RuntimeHelper
    {
        public static string GetVersionString()
        {
            return AssemblyHelper.GetVersionString();
        }

        public static bool IsProcessAdministrator()
        {
            if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) return Environment.UserName == "root";
            using (var identity = WindowsIdentity.GetCurrent())
            {
                return new WindowsPrincipal(identity).IsInRole(WindowsBuiltInRole.Administrator);
            }
        }

        /// <summary> The runtime the program runs on, e.g. ".NET Framework 4.8.4...". </summary>
        public static string GetDotNet45OrLater()
        {
            return RuntimeInformation.FrameworkDescription;
        }
    }
}
