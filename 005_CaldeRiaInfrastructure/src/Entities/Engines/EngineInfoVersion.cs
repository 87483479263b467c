using System;

namespace CaldeRia.Infrastructure.Entities.Engines
{
    public class EngineInfoVersion
    {
        /// <summary>
        ///     Version of miner.
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        ///     Minimum (Cuda Version for Nvidia or OpenCL version for amd) engine version, required to run this miner version.
        /// </summary>
        public string ComputeVersion
        {
            // Returns the raw string; the parsed form is cached separately by the setter.
            get => _computeVersion;
            set
            {
                _computeVersion = value;
                // An unparsable value, including null or empty, is stored as 0.0, so it ranks
                // below any real version when choosing a fallback.
                if (!System.Version.TryParse(value, out _computeVersionData))
                {
                    _computeVersionData = new Version(0, 0);
                }
            }
        }

        /// <summary>
        ///     Url, where miner can be downloaded.
        /// </summary>
        public string DownloadUrl { get; set; }

        /// <summary>
        ///     Backup Url
        /// </summary>
        public string DownloadSecondaryUrl { get; set; }

        /// <summary>
        ///     Which file is downloaded. Used to download rig-based miners in zip, if only windows .exe is provided.
        /// </summary>
        public string DownloadZip { get; set; }

        public string ZipPassword { get; set; }
        
        /// <summary>
        ///     Executable name, excludes path.
        /// </summary>
        public string Executable { get; set; }

        /// <summary>
        ///     Folder name, what should this miner unpack as. If empty, default will be EngineFolder - Version.
        /// </summary>
        public string InstancePath { get; set; }

        public string GetName()
        {
            var name = this.Version ?? string.Empty;
            if (!string.IsNullOrEmpty(this.ComputeVersion))
            {
                // The label always reads CUDA, even for OpenCL compute versions.
                name += " CUDA-" + this.ComputeVersion;
            }
            return name;
        }

        /// <summary>
        /// Null until ComputeVersion is assigned, which is why callers check it before comparing.
        /// </summary>
        private Version _computeVersionData;

        private string _computeVersion;

        public Version GetComputeVersionData()
        {
            return _computeVersionData;
        }
    }
}
