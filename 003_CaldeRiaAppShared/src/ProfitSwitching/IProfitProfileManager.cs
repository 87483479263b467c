/*
 * Declares per-profile lookups for profit switching: effective algorithm settings and switching
 * profile, preferred and sorted enabled engines, algorithm calculations, and whether an algorithm
 * is enabled or supported. Some methods accept the IProfitProfile interface, while others require
 * the concrete ProfitProfile.
 */
using CaldeRia.App.Shared.ProfitSwitching.Profile;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Settings;
using CaldeRia.Infrastructure.Mining.Currency;
using System.Collections.Generic;

namespace CaldeRia.App.Shared.ProfitSwitching
{
    public interface IProfitProfileManager
    {
        string GetDualMiningEngine(ProfitProfile profile);
        AlgorithmSettings GetEffectiveAlgorithmSettings(IProfitProfile profitProfile, string algorithm);
        List<AlgorithmSettings> GetEffectiveAlgorithmSettingsList(IProfitProfile profitProfile);
        SwitchingProfile GetEffectiveSwitchingProfile(ProfitProfile profile);
        List<ProfitEngineSettings> GetPreferredEngineSettingList(ProfitProfile profile, string algorithm, bool includeDual = false);
        ProfitEngineSettings GetPreferredEngineSettings(ProfitProfile profile, string algorithm);
        CoinAlgorithmCalc GetProfileAlgorithmCalc(IProfitProfile profile, string algorithm);
        MinerEngineTypeList GetSortedEnabledEngineList(ProfitProfile profile);
        bool IsAlgorithmEnabled(IProfitProfile profitProfile, string algo);
        /// <summary>
        /// The result is an AlgorithmSupportType rather than a bool, so callers must tell DualOnly
        /// apart from Full and None.
        /// </summary>
        AlgorithmSupportType IsAlgorithmSupported(ProfitProfile profile, string algo);
    }
}
