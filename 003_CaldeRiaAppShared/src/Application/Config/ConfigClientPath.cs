/*
 * Pairs a ConfigClient with a directory name, both fixed at construction, and
 * GetValidDirectoryName returns that name with invalid characters removed by FileHelper.
 */
using GARVARO.Infrastructure.Utils;

namespace CaldeRia.App.Shared.Application.Config
{
    public class ConfigClientPath
    {
        public ConfigClientPath(string directoryName, ConfigClient configClient)
        {
            this.directoryName = directoryName;
            this.configClient = configClient;
        }

        readonly ConfigClient configClient;

        public ConfigClient ConfigClient => configClient;

        readonly string directoryName;

        public string DirectoryName => directoryName;

        /// <summary>
        /// DirectoryName itself stays unchanged, and each call filters it again.
        /// </summary>
        public string GetValidDirectoryName()
        {
            return FileHelper.RemoveInvalidCharacters(DirectoryName);
        }
    }
}
