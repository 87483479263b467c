using System;

namespace CaldeRia.Service.Core.Miner.Setup
{
    /// <summary>
    /// The install record written beside an installed miner software (awesome_instance.xml).
    /// </summary>
    public class AwesomeInstance
    {
        public string Type { get; set; } = string.Empty;

        public string EngineVersion { get; set; }

        public DateTime DownloadedUtc { get; set; }

        public DateTime SetupUtc { get; set; }
    }
}
