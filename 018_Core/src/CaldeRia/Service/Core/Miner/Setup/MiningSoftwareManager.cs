using System.IO;
using CaldeRia.Service.Core.Components;

namespace CaldeRia.Service.Core.Miner.Setup
{
    /// <summary>
    /// Where miner software uploaded by the manager is kept; a miner's engine path that is not
    /// absolute is taken from there.
    /// </summary>
    public static class MiningSoftwareManager
    {
        public static string GetUploadPath()
        {
            return Path.Combine(CoreContext.GetRootDataFolder(), "upload");
        }
    }
}
