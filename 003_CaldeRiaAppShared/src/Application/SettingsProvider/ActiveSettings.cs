using System.Collections.Generic;
using CaldeRia.App.Shared.Settings.Mining;
using CaldeRia.Infrastructure.Contracts.Pool;
using CaldeRia.Infrastructure.Intelligence;
using GARVARO.Infrastructure;

namespace CaldeRia.App.Shared.Application.SettingsProvider
{
    /// <summary>
    /// The profit switching options of the settings the program runs on; the custom pools added
    /// in this session are kept beside them.
    /// </summary>
    public class ActiveSettings : IActiveSettingsProvider
    {
        private readonly ProfitSwitchingSettings settings;

        public ActiveSettings(ProfitSwitchingSettings settings)
        {
            this.settings = settings;
        }

        /// <summary>
        /// The one the start registered.
        /// </summary>
        public static IActiveSettingsProvider Get()
        {
            return ObjectContainer.Get<IActiveSettingsProvider>();
        }

        public bool ProfitPredefinedVisible
        {
            get => settings.PredefinedVisible;
            set => settings.PredefinedVisible = value;
        }

        public bool ProfitEnableManaged
        {
            get => settings.EnableManaged;
            set => settings.EnableManaged = value;
        }

        public OnlineServiceType ProfitEnabledPools
        {
            get => settings.EnabledPools;
            set => settings.EnabledPools = value;
        }

        public List<PoolRef> ProfitCustomPoolList { get; set; } = new List<PoolRef>();

        public bool ProfitUseCustom
        {
            get => settings.UseCustom;
            set => settings.UseCustom = value;
        }
    }
}
