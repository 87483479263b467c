/*
 * Keeps the persisted profit-profile list stocked with predefined profiles and resolves profiles
 * by ID. On construction, if too few non-Default profiles exist, the whole list is cleared and
 * rebuilt with an AMD profile and an Nvidia profile, each holding enabled profit engines and
 * custom hashrate settings. The rebuild reads the device profile manager and the algorithm manager
 * through AppContext, so both must be usable when this manager is created. FindProfile chooses
 * between this manager and the master-node manager by profile type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CaldeRia.Components.ProfitSwitching;
using CaldeRia.Entities.Settings;
using CaldeRia.Infrastructure.Contracts.Devices;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Settings;
using GARVARO.Infrastructure;

namespace CaldeRia.Components.CollectionManagers
{
    sealed class ProfitProfileCollectionManager : CollectionManager<ProfitProfile>
    {
        public ProfitProfileCollectionManager() : base(PersistentConfig<ConfigData>.Data.ProfitSwitchingSettings.ProfitProfileList, 1)
        {
            AssureDefaultSetup();
        }

        private void AssureDefaultSetup()
        {
            // Only non-Default profiles are counted. For example, a list holding a Default profile
            // and one Amd profile gives a count of 1, which is below 2, so the list is rebuilt.
            // Clearing removes every stored profile, not only the predefined ones.
            if (GetList(true).Count(p => p.PredefinedType != ProfitProfilePredefinedType.Default) < 2)
            {
                PersistentConfig<ConfigData>.Data.ProfitSwitchingSettings.ProfitProfileList.Clear();
                ApplyDefaultSortOrder(PersistentConfig<ConfigData>.Data.ProfitSwitchingSettings.ProfitProfileList);

                var defaultDeviceProfile = AppContext.Instance.DeviceProfileManager.GetList(true)
                    .FirstOrDefault(p => p.PredefinedType == DeviceProfilePredefinedType.Default);

                // If no Default device profile exists, the engines that take this ID get 0, the
                // same value the other engines are given directly.
                int defaultDeviceProfileId = defaultDeviceProfile?.ID ?? 0;

                //Amd
                var profileAmd = new ProfitProfile { PredefinedType = ProfitProfilePredefinedType.Amd };
                profileAmd.Description = "AMD Optimization profile";
                // Only Profitpitcher and BetterMiner in the AMD profile are tied to the default
                // device profile. Every other engine in both profiles gets device profile 0.
                profileAmd.ProfitEngineList.Add(CreateProfitEngineSetting(ProfitEngineType.Profitpitcher, defaultDeviceProfileId));
                profileAmd.ProfitEngineList.Add(CreateProfitEngineSetting(ProfitEngineType.BetterMiner, defaultDeviceProfileId));
                var settingCCMiner = CreateProfitEngineSetting(ProfitEngineType.CryptoDredge, 0);
                // The AMD and Nvidia CryptoDredge entries differ only in these command-line
                // parameters.
                settingCCMiner.CommandLineParams = "-i 0 -N 50 -w 1024";
                profileAmd.ProfitEngineList.Add(settingCCMiner);
                profileAmd.ProfitEngineList.Add(CreateProfitEngineSetting(ProfitEngineType.SGMiner, 0));
                profileAmd.ProfitEngineList.Add(CreateProfitEngineSetting(ProfitEngineType.SGMinerLyra2, 0));
                profileAmd.ProfitEngineList.Add(CreateProfitEngineSetting(ProfitEngineType.SGMinerNeoscrypt, 0));
                // The result of GetAlgorithm is dereferenced directly, so Skein has to be known to
                // the algorithm manager when the rebuild runs. Its stored settings are copied with
                // a forced custom hashrate of 0.
                profileAmd.AlgorithmSettingsList.Add(new AlgorithmSettings(AlgorithmManager.GetAlgorithm("Skein").AlgorithmSettings) { UseCustomHashrate = true, HashrateValue = 0});
                AddInternal(profileAmd);

                //Nvidia
                var profileNvidia = new ProfitProfile { PredefinedType = ProfitProfilePredefinedType.Nvidia };
                profileNvidia.Description = "Nvidia Optimization profile";
                profileNvidia.ProfitEngineList.Add(CreateProfitEngineSetting(ProfitEngineType.Profitpitcher, 0));
                var settingCCMiner2 = CreateProfitEngineSetting(ProfitEngineType.CryptoDredge, 0);
                settingCCMiner2.CommandLineParams = "-i 1 -N 25 -w 512";
                profileNvidia.ProfitEngineList.Add(settingCCMiner2);
                profileNvidia.ProfitEngineList.Add(CreateProfitEngineSetting(ProfitEngineType.NanoWatt, 0));
                profileNvidia.ProfitEngineList.Add(CreateProfitEngineSetting(ProfitEngineType.MiniZ, 0));
                // Each entry pairs a hashrate value with a metric prefix, such as 890 Kilo for
                // Lyra2z or 1.4 Mega for Neoscrypt. Entries are only candidates until the loop
                // below selects them.
                var algorithmList = new List<AlgorithmSettings>
                {
                    new AlgorithmSettings("Lyra2z", 890, MetricPrefix.Kilo),
                    new AlgorithmSettings("Lyra2re2", 450, MetricPrefix.Kilo),
                    new AlgorithmSettings("Lyra2v2", 570, MetricPrefix.Kilo),
                    new AlgorithmSettings("Skein", 0, MetricPrefix.Giga),
                    new AlgorithmSettings("Qubit", 940, MetricPrefix.Mega),
                    new AlgorithmSettings("BCD", 20, MetricPrefix.Mega),
                    new AlgorithmSettings("X21s", 16, MetricPrefix.Mega),
                    new AlgorithmSettings("X20r", 16, MetricPrefix.Mega),
                    new AlgorithmSettings("DMD Diamond", 15, MetricPrefix.Mega),
                    new AlgorithmSettings("Phi2", 60, MetricPrefix.Mega),
                    new AlgorithmSettings("Timetravel", 70, MetricPrefix.Mega),
                    new AlgorithmSettings("Neoscrypt", 1.4, MetricPrefix.Mega),
                    new AlgorithmSettings("Scrypt", 9.4, MetricPrefix.Mega),
                    new AlgorithmSettings("X16r", 30, MetricPrefix.Mega),
                    new AlgorithmSettings("X16s", 74, MetricPrefix.Mega),
                    new AlgorithmSettings("MTP", 0, MetricPrefix.Mega),
                    new AlgorithmSettings("X16rv2", 48, MetricPrefix.Mega),
                    new AlgorithmSettings("Cryptonight", 3.9, MetricPrefix.Giga),
                    new AlgorithmSettings("Blake (SC)", 27, MetricPrefix.Mega),
                    new AlgorithmSettings("Cryptonight V7", 2.8, MetricPrefix.Giga),
                    new AlgorithmSettings("Cryptonight-Lite V7", 6, MetricPrefix.Giga),
                    new AlgorithmSettings("Cryptonight V8", 430, MetricPrefix.Mega),
                    new AlgorithmSettings("Ethash", 610, MetricPrefix.Mega),
                    new AlgorithmSettings("Eaglesong", 750, MetricPrefix.Mega),
                    new AlgorithmSettings("Cryptonight-Lite V8", 1.5, MetricPrefix.Giga),
                    new AlgorithmSettings("BlakeCOL", 0, MetricPrefix.Mega),
                    new AlgorithmSettings("Pascal", 580, MetricPrefix.Mega),
                    new AlgorithmSettings("Dedal", 20, MetricPrefix.Mega),
                    new AlgorithmSettings("Jha", 24, MetricPrefix.Mega),
                    new AlgorithmSettings("SkunkHash", 33, MetricPrefix.Mega),
                    new AlgorithmSettings("BCD", 110, MetricPrefix.Mega),
                    new AlgorithmSettings("WHIRLPOOLX", 14, MetricPrefix.Mega),
                    new AlgorithmSettings("MarvelousContent", 2.7, MetricPrefix.Mega),
                    new AlgorithmSettings("CuckooCycle", 40, MetricPrefix.Mega),
                    new AlgorithmSettings("Equihash", 0, MetricPrefix.Mega),
                    new AlgorithmSettings("BMW512", 80, MetricPrefix.Mega),
                    new AlgorithmSettings("Cryptonight", 0, MetricPrefix.Mega),
                    new AlgorithmSettings("UnknownAlgorithm", 0, MetricPrefix.Mega),
                };

                // The loop walks the algorithm manager's list rather than this table. As a result,
                // the Nvidia profile's algorithm order follows that list, and table entries for
                // algorithms it does not return are left out.
                foreach (var algorithmInfo in AlgorithmManager.GetList())
                {
                    // Find returns the first match, so where two table entries share an Algorithm
                    // value, only the earlier one can be selected.
                    var setting = algorithmList.Find(a => a.Algorithm == algorithmInfo.Algorithm);

                    if (setting != null)
                    {
                        // A zero hashrate disables the algorithm in this profile, as with Skein at
                        // 0 Giga or MTP at 0 Mega. Every selected entry still uses a custom
                        // hashrate.
                        if (setting.HashrateValue == 0) setting.Enabled = false;
                        setting.UseCustomHashrate = true;
                        profileNvidia.AlgorithmSettingsList.Add(setting);
                    }
                }

                AddInternal(profileNvidia);
            }
        }

        /// <summary>
        /// Every engine is created enabled. The engine type parameter is a string, so the
        /// ProfitEngineType members passed above are string values.
        /// </summary>
        private ProfitEngineSettings CreateProfitEngineSetting(string engineType, int deviceProfileId)
        {
            return new ProfitEngineSettings { EngineType = engineType, Enabled = true, DeviceProfileId = deviceProfileId };
        }

        /// <summary>
        /// Mining IDs are looked up in this manager. Any other profile type goes to the master-node
        /// profit profile manager, so the same ID can resolve to different profiles depending on
        /// the type passed. Whatever the chosen GetById returns is returned unchanged.
        /// </summary>
        public ProfitProfileItem FindProfile(int profileId, ProfitProfileType profileType)
        {
            ProfitProfileItem profile;

            if (profileType == ProfitProfileType.Mining)
            {
                profile = GetById(profileId);
            }
            else
            {
                profile = AppContext.Instance.MasterNodeProfitProfileManager.GetById(profileId);
            }

            return profile;
        }
    }
}
