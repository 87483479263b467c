using System.IO;
using GARVARO.Infrastructure.Utils;

namespace CaldeRia.RemoteAgent.Linux.Components
{
    public static class RemoteServiceConstants
    {
        /// <summary>
        /// Folder of profile.dat (the cloud pairing): the executable's folder.
        /// </summary>
        public static string ProfileConfigPath
        {
            get { return IOHelper.GetApplicationPathWithoutFilename(); }
        }

        /// <summary>
        /// Shared folder where the running agent publishes its state for local tools.
        /// </summary>
        public static string InfoServicePath
        {
            get { return Path.Combine(Path.GetTempPath(), "CaldeRia.RemoteAgent"); }
        }
    }
}
