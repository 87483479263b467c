using CaldeRia.App.Shared.ProfitSwitching.Profile;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Settings;
using CaldeRia.Infrastructure.Engines.Common.Engine;
using CaldeRia.Infrastructure.Entities.Engines;
using CaldeRia.Infrastructure.Mining.Currency;
using GARVARO.Infrastructure;
using System.Collections.Generic;
using System.Linq;

namespace CaldeRia.App.Shared.ProfitSwitching
{
    /// <summary>
    /// Answers from a profit profile's own settings: its enabled engines in priority order, each
    /// mining the algorithms its software definition maps, and its algorithm settings.
    /// </summary>
    public class ProfitProfileManager : IProfitProfileManager
    {
        /// <summary>
        /// Engines given a priority come first, lowest first; those with none (0) follow in the
        /// profile's order.
        /// </summary>
        private static List<ProfitEngineSettings> GetSortedEnabledEngines(ProfitProfile profile)
        {
            return profile.ProfitEngineList.Where(engine => engine.Enabled).OrderBy(engine => engine.Priority == 0 ? int.MaxValue : engine.Priority).ToList();
        }

        private static EngineInfoDefinition GetDefinition(string engineType)
        {
            return Singleton<EngineInfoFactory>.Instance.EngineInfoManager.GetEngineDefinition(engineType);
        }

        private static bool MinesAlgorithm(string engineType, string algorithm)
        {
            return GetDefinition(engineType)?.AlgorithmArgumentMap?.ContainsKey(algorithm) == true;
        }

        private static bool MinesDualAlgorithm(string engineType, string algorithm)
        {
            return GetDefinition(engineType)?.DualAlgorithmMap?.ContainsKey(algorithm) == true;
        }

        public string GetDualMiningEngine(ProfitProfile profile)
        {
            return GetSortedEnabledEngineList(profile).Find(EngineFactory.CanDualMine);
        }

        /// <summary>
        /// An algorithm the profile holds no settings for gets the default ones.
        /// </summary>
        public AlgorithmSettings GetEffectiveAlgorithmSettings(IProfitProfile profitProfile, string algorithm)
        {
            return profitProfile?.AlgorithmSettingsList?.Find(settings => settings.Algorithm == algorithm) ?? new AlgorithmSettings(algorithm);
        }

        public List<AlgorithmSettings> GetEffectiveAlgorithmSettingsList(IProfitProfile profitProfile)
        {
            return ProfitProfile.GetEffectiveAlgorithmSettingsList(profitProfile);
        }

        public SwitchingProfile GetEffectiveSwitchingProfile(ProfitProfile profile)
        {
            return profile.SwitchingProfile;
        }

        /// <summary>
        /// The enabled engines that mine the algorithm, in priority order, or only the engine the
        /// algorithm's settings name. With none the list holds one null, so the algorithm is still
        /// listed as having no engine.
        /// </summary>
        public List<ProfitEngineSettings> GetPreferredEngineSettingList(ProfitProfile profile, string algorithm, bool includeDual = false)
        {
            string chosenEngine = profile.AlgorithmSettingsList.Find(settings => settings.Algorithm == algorithm)?.EngineType;
            var list = GetSortedEnabledEngines(profile).FindAll(engine => (string.IsNullOrEmpty(chosenEngine) || engine.EngineType == chosenEngine)
                && (MinesAlgorithm(engine.EngineType, algorithm) || (includeDual && MinesDualAlgorithm(engine.EngineType, algorithm))));
            if (list.Count == 0)
            {
                list.Add(null);
            }
            return list;
        }

        public ProfitEngineSettings GetPreferredEngineSettings(ProfitProfile profile, string algorithm)
        {
            return GetPreferredEngineSettingList(profile, algorithm)[0];
        }

        /// <summary>
        /// The algorithm's own hashrate and power where the profile sets them.
        /// </summary>
        public CoinAlgorithmCalc GetProfileAlgorithmCalc(IProfitProfile profile, string algorithm)
        {
            var settings = GetEffectiveAlgorithmSettings(profile, algorithm);
            var calc = CoinAlgorithmCalc.CreateWithDefaults(algorithm);
            calc.Visible = settings.Enabled;
            if (settings.UseCustomHashrate)
            {
                calc.HashRate = settings.HashrateValue;
                calc.HashUnit = settings.Metric;
            }
            if (settings.UseCustomPower)
            {
                calc.Watt = settings.Power;
            }
            return calc;
        }

        public MinerEngineTypeList GetSortedEnabledEngineList(ProfitProfile profile)
        {
            var list = new MinerEngineTypeList();
            list.AddRange(GetSortedEnabledEngines(profile).Select(engine => engine.EngineType));
            return list;
        }

        public bool IsAlgorithmEnabled(IProfitProfile profitProfile, string algo)
        {
            return GetEffectiveAlgorithmSettings(profitProfile, algo).Enabled;
        }

        public AlgorithmSupportType IsAlgorithmSupported(ProfitProfile profile, string algo)
        {
            var engines = GetSortedEnabledEngineList(profile);
            if (engines.Exists(engine => MinesAlgorithm(engine, algo)))
            {
                return AlgorithmSupportType.Full;
            }
            return engines.Exists(engine => MinesDualAlgorithm(engine, algo)) ? AlgorithmSupportType.DualOnly : AlgorithmSupportType.None;
        }
    }
}
