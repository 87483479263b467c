using CaldeRia.Infrastructure.Entities.Engines;
using GARVARO.Infrastructure;

namespace CaldeRia.Infrastructure.Mining.SystemOverview
{
    /// <summary>
    /// The software definition that SoftwareModelLoader loaded from the program folder, the
    /// configuration folder or the program itself, kept up to date with each later load.
    /// </summary>
    public class SoftwareModelManager : ISoftwareModelManager
    {
        public SoftwareModelManager(string configPath)
        {
            var loader = Singleton<SoftwareModelLoader>.Instance;
            loader.LoadSoftwareModel += (sender, model) => Software = model;
            Software = loader.Init(configPath) ?? Software;
        }

        public SoftwareModel Software { get; private set; }
    }
}
