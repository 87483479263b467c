using System;
using System.Collections.Generic;
using CaldeRia.Infrastructure.Contracts.Settings;

namespace CaldeRia.App.Shared.ProfitSwitching.Profile
{
    /// <summary>
    /// One mining engine a profit profile may switch to, with its order of preference and the
    /// settings it is started with.
    /// </summary>
    [Serializable]
    public class ProfitEngineSettings : ICloneable
    {
        public string EngineType { get; set; }

        public bool Enabled { get; set; }

        /// <summary>
        /// Lower numbers are preferred; 0 means no priority has been given yet.
        /// </summary>
        public int Priority { get; set; }

        public string CommandLineParams { get; set; } = string.Empty;

        public bool AutoDownload { get; set; } = true;

        public string EnginePath { get; set; } = string.Empty;

        public List<MinerConfigFileSettings> MinerConfigFileSettings { get; set; } = new List<MinerConfigFileSettings>();

        public object Clone()
        {
            ProfitEngineSettings clone = (ProfitEngineSettings)this.MemberwiseClone();
            clone.MinerConfigFileSettings = new List<MinerConfigFileSettings>();
            this.MinerConfigFileSettings.ForEach(d => clone.MinerConfigFileSettings.Add((MinerConfigFileSettings)d.Clone()));
            return clone;
        }
    }
}
