/*
 * Answers platform questions from RuntimeInformation: which operating system is running, which
 * executable file-name filter to use, and whether the process runs on ARM.
 */
using System.Runtime.InteropServices;

namespace CaldeRia.Infrastructure.Components
{
    public class PlatformHelper
    {
        #region Constructors and Destructors

        public PlatformHelper()
        {
        }

        #endregion

        #region Public Methods and Operators

        public static bool IsWindows()
        {
            return RuntimeInformation.IsOSPlatform(OSPlatform.Windows);
        }

        public static bool IsLinux()
        {
            // Any non-Windows system counts as Linux here, macOS included.
            return !IsWindows();
        }

        public static string GetExecutableFilter()
        {
            if (IsWindows())
            {
                return "*.exe";
            }
            else
            {
                // Several patterns are joined with a semicolon.
                return "*.bin;*.sh";
            }
        }

        /// <summary>
        /// Covers both 32-bit and 64-bit ARM process architectures.
        /// </summary>
        public static bool IsArm()
        {
            return RuntimeInformation.ProcessArchitecture == Architecture.Arm || RuntimeInformation.ProcessArchitecture == Architecture.Arm64;
        }

        #endregion
    }
}
