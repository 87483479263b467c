using System;
using CaldeRia.Infrastructure.Components;
using GARVARO.Infrastructure;

namespace CaldeRia.App.Shared.Settings
{
    /// <summary>
    /// The single options kept at the root of the configuration rather than in a section of
    /// their own. Their version is ConfigData.GenericSettingsVersion.
    /// </summary>
    [Serializable]
    public sealed class GenericSettings : ConfigVersion
    {
        public bool AutoStart;
        public bool AlwaysStartMinimized;
        public bool PerformanceMode;
        public bool LongerConnectionTimeout;
        public bool AlternativeConnection;
        public LogLevel LogLevel;
        public bool CheckUpdates;
        public bool AutoInstallSoftwareDefinitions;
        public int IgnoreRulesOnStartup;
        public bool PauseAllRules;

        public static GenericSettings CloneFrom(ConfigData data)
        {
            return new GenericSettings
            {
                Version = data.GenericSettingsVersion,
                AutoStart = data.AutoStart,
                AlwaysStartMinimized = data.AlwaysStartMinimized,
                PerformanceMode = data.PerformanceMode,
                LongerConnectionTimeout = data.LongerConnectionTimeout,
                AlternativeConnection = data.AlternativeConnection,
                LogLevel = data.LogLevel,
                CheckUpdates = data.CheckUpdates,
                AutoInstallSoftwareDefinitions = data.AutoInstallSoftwareDefinitions,
                IgnoreRulesOnStartup = data.IgnoreRulesOnStartup,
                PauseAllRules = data.PauseAllRules
            };
        }

        /// <summary>
        /// True when these settings hold the same values as the given configuration.
        /// </summary>
        public bool Equals(ConfigData data)
        {
            return data != null && this.AutoStart == data.AutoStart && this.AlwaysStartMinimized == data.AlwaysStartMinimized
                && this.PerformanceMode == data.PerformanceMode && this.LongerConnectionTimeout == data.LongerConnectionTimeout
                && this.AlternativeConnection == data.AlternativeConnection && this.LogLevel == data.LogLevel
                && this.CheckUpdates == data.CheckUpdates && this.AutoInstallSoftwareDefinitions == data.AutoInstallSoftwareDefinitions
                && this.IgnoreRulesOnStartup == data.IgnoreRulesOnStartup && this.PauseAllRules == data.PauseAllRules;
        }

        /// <summary>
        /// A commit is allowed when nobody saved these options since they were read.
        /// </summary>
        public bool CanCommit(ConfigData data)
        {
            return data == null || data.GenericSettingsVersion == this.Version;
        }
    }
}
