using System;
using CaldeRia.Infrastructure.Components;

namespace CaldeRia.App.Shared.Settings
{
    /// <summary>
    /// The settings of the root configuration that every profile shares: the language.
    /// </summary>
    [Serializable]
    public sealed class GlobalSettings : ConfigVersion
    {
        public string Language;

        public static GlobalSettings CloneFrom(ConfigData data)
        {
            return new GlobalSettings { Language = data.Language };
        }

        /// <summary>
        /// True when these settings hold the same values as the given configuration.
        /// </summary>
        public bool Equals(ConfigData data)
        {
            return data != null && this.Language == data.Language;
        }
    }
}
