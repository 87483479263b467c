/*
 * Maintains the collection of profit profiles stored in the switching settings and seeds it with
 * device-type defaults. On construction the base is given the stored list and next identifier.
 * Predefined AMD, Nvidia and Intel CPU profiles are then created if absent, and every profile's
 * switching profile is upgraded, including the freshly seeded ones. Each seeded profile follows
 * the same sequence: create an item, attach engines and algorithm settings, order the engines by
 * priority, then commit. The lookup methods resolve an id plus a profile type to either this
 * collection or the group collection taken from the object container, and reduce a group to its
 * first member profile.
 */
using CaldeRia.App.Shared.ProfitSwitching;
using CaldeRia.App.Shared.ProfitSwitching.Profile;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Settings;
using CaldeRia.Infrastructure.Entities;
using CaldeRia.Infrastructure.Mining.Currency;
using CaldeRia.Infrastructure.Mining.DeviceBenchmarks;
using CaldeRia.Localization;
using GARVARO.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CaldeRia.App.Shared.CollectionManagers
{
    public class ProfitProfileCollectionManager : CollectionManager<ProfitProfile>, IProfitProfileCM
    {
        /// <summary>
        /// The base collection is built from the stored profile list and the stored next
        /// identifier. Seeding runs before the upgrade pass, so newly created profiles are upgraded
        /// too.
        /// </summary>
        public ProfitProfileCollectionManager() : base(configData.ProfitSwitchingSettings.ProfitProfileList,
            configData.CollectionNextIdentifier.ProfitProfileId)
        {
            AddPredefinedProfiles();
            AddCaldeRiaProfiles();
        }

        /// <summary>
        /// Writes the collection's list and highest id back into the settings, keeping configData
        /// in step with the managed collection.
        /// </summary>
        protected override void UpdateOriginalList(List<ProfitProfile> originalList, int currentHighestId)
        {
            configData.ProfitSwitchingSettings.ProfitProfileList = originalList;
            configData.CollectionNextIdentifier.ProfitProfileId = currentHighestId;
        }

        /// <summary>
        /// Add predefined profiles for AMD, Nvidia and CPU devices
        /// </summary>
        private void AddPredefinedProfiles()
        {
            // Fewer than two predefined profiles counts as an incomplete seed. The whole stored
            // list, including any user profiles, is cleared and the collection reinitialised from
            // it before the AMD and Nvidia profiles are recreated. With two or more predefined
            // profiles this block changes nothing.
            if (GetAll().Count(d => d.PredefinedType != ProfitProfilePredefinedType.Undefined) < 2)
            {
                configData.ProfitSwitchingSettings.ProfitProfileList.Clear();
                this.InitCollection(configData.ProfitSwitchingSettings.ProfitProfileList);

                // CreateNewItem and CommitItem bracket each profile, so all engines and settings
                // are attached to the item before it is committed.
                var profitProfileAmd = this.CreateNewItem();
                profitProfileAmd.PredefinedType = ProfitProfilePredefinedType.Amd;
                profitProfileAmd.Description = LocDefaults.CommonProfilePredefinedDescriptionAMD;
                // The first engine gets explicit command-line parameters; the second keeps only
                // the CreateProfitEngine defaults: enabled, with no parameters.
                var engine = this.CreateProfitEngine(Consts.ProfitSwitching.Engines.Claymore);
                engine.Enabled = true;
                engine.CommandLineParams = "-mode 1 -ftime 55 -asm 1 -wd 0";
                profitProfileAmd.ProfitEngineList.Add(engine);
                profitProfileAmd.ProfitEngineList.Add(this.CreateProfitEngine(Consts.ProfitSwitching.Engines.AmdGpuPro));
                // The AMD profile carries a single algorithm entry, copied from the static info
                // for Autolykos2 and forced to a custom hashrate of 0.
                var hashrateSettings = new AlgorithmSettings(AlgorithmManager.GetStaticAlgorithmInfo("Auto Switch.Autolykos2").AlgorithmSettings);
                hashrateSettings.UseCustomHashrate = true;
                hashrateSettings.HashrateValue = 0;

                profitProfileAmd.AlgorithmSettingsList.Add(hashrateSettings);

                // No engine has a priority yet at this point, so this call assigns priorities in
                // factory order and then sorts the list.
                this.UpdateProfitEngineSettings(profitProfileAmd);

                this.CommitItem(profitProfileAmd);

                var profitProfileNvidia = this.CreateNewItem();
                profitProfileNvidia.PredefinedType = ProfitProfilePredefinedType.Nvidia;
                profitProfileNvidia.Description = LocDefaults.CommonProfilePredefinedDescriptionNVIDIA;

                var engine2 = this.CreateProfitEngine(Consts.ProfitSwitching.Engines.Claymore);
                engine2.Enabled = true;
                engine2.CommandLineParams = "-mode 1 -ftime 55 -asm 1 -wd 0";

                profitProfileNvidia.ProfitEngineList.Add(engine2);
                profitProfileNvidia.ProfitEngineList.Add(this.CreateProfitEngine(Consts.ProfitSwitching.Engines.NvidiaGpu));

                // Template table of algorithm name, hashrate value and metric prefix. An entry is
                // used only when its name also appears in the static algorithm list.
                var algos = new List<AlgorithmSettings>()
                    {
                        new AlgorithmSettings("Auto Switch.Cuckaroo29", 2.8, MetricPrefix.Mega),
                        new AlgorithmSettings("Auto Switch.Lyra2-v3.0", 6, MetricPrefix.Mega),
                        new AlgorithmSettings("Auto Switch.TribusCoin", 20, MetricPrefix.Kilo),
                        new AlgorithmSettings("Auto Switch.Scrypt-N", 750, MetricPrefix.Exa),
                        new AlgorithmSettings("Auto Switch.Scrypt-R", 750, MetricPrefix.Exa),
                        new AlgorithmSettings("Auto Switch.Cuckoo", 3.9, MetricPrefix.Mega),
                        new AlgorithmSettings("Auto Switch.C29AE", 610, MetricPrefix.Exa),
                        new AlgorithmSettings("Auto Switch.Metrix Core k", 27, MetricPrefix.Kilo),
                        new AlgorithmSettings("Auto Switch.Lyra2REv2", 24, MetricPrefix.Kilo),
                        new AlgorithmSettings("Auto Switch.PascalCoin (RandomX)", 60, MetricPrefix.Kilo),
                        new AlgorithmSettings("Auto Switch.Monero (RandomX)", 9.4, MetricPrefix.Kilo),
                        new AlgorithmSettings("Auto Switch.RandomSFX (RandomX)", 48, MetricPrefix.Kilo),
                        new AlgorithmSettings("Auto Switch.MoneroOcean (RandomX)", 2.7, MetricPrefix.Kilo),
                        new AlgorithmSettings("Auto Switch.Yescrypt Multi w2", 430, MetricPrefix.Kilo),
                        new AlgorithmSettings("Auto Switch.RandomX", 110, MetricPrefix.Kilo),
                        new AlgorithmSettings("Auto Switch.kHeavyHash (QubitCoin)", 1.4, MetricPrefix.Kilo),
                        new AlgorithmSettings("Auto Switch.Octopus", 70, MetricPrefix.Kilo),
                        new AlgorithmSettings("Auto Switch.AstralHash", 1.5, MetricPrefix.Mega),
                        new AlgorithmSettings("Auto Switch.ProgPOW (PIRL)", 0, MetricPrefix.Kilo),
                        new AlgorithmSettings("Auto Switch.ProgPOWZ (Zano)", 0, MetricPrefix.Kilo),
                        new AlgorithmSettings("Auto Switch.ProgPOWVeil (Veil)", 0, MetricPrefix.Kilo),
                        new AlgorithmSettings("Auto Switch.ProgPOWVEIL1 (Veil)", 30, MetricPrefix.Kilo),
                        new AlgorithmSettings("Auto Switch.Verthash", 890, MetricPrefix.None),
                        new AlgorithmSettings("Auto Switch.Ethash (ETH)", 450, MetricPrefix.None),
                        new AlgorithmSettings("Auto Switch.Etchash (ETC)", 570, MetricPrefix.None),
                        new AlgorithmSettings("Auto Switch.Kawpow (RVN)", 33, MetricPrefix.Kilo),
                        new AlgorithmSettings("Auto Switch.Autolykos2", 0, MetricPrefix.Mega),
                        new AlgorithmSettings("Auto Switch.ZHash", 940, MetricPrefix.Kilo),
                        new AlgorithmSettings("Auto Switch.Equihash-BTG", 580, MetricPrefix.Kilo),
                        new AlgorithmSettings("Auto Switch.KadenaHash", 40, MetricPrefix.Kilo),
                        new AlgorithmSettings("Auto Switch.Blake3-alph", 80, MetricPrefix.Kilo),
                        new AlgorithmSettings("Auto Switch.Blake2s (AlephiumV2)", 74, MetricPrefix.Kilo),
                        new AlgorithmSettings("Auto Switch.Eaglesong", 20, MetricPrefix.Kilo),
                        new AlgorithmSettings("Auto Switch.heavyhash (Karlsen)", 0, MetricPrefix.Kilo),
                        new AlgorithmSettings("Auto Switch.OctaneHashV1", 16, MetricPrefix.Kilo),
                        new AlgorithmSettings("Auto Switch.OctaneHashV2 (OctaSpace)", 16, MetricPrefix.Kilo),
                        new AlgorithmSettings("Auto Switch.dynexsolve (Dynex)", 15, MetricPrefix.Kilo),
                        new AlgorithmSettings("Auto Switch.FishHash", 14, MetricPrefix.Kilo),
                        new AlgorithmSettings("Auto Switch.KawPow2 (RITO)", 0, MetricPrefix.Kilo),
                        new AlgorithmSettings("Auto Switch.KawPow2V2", 0, MetricPrefix.Kilo)
                    };

                // Walking the static list rather than the template makes the profile's settings
                // follow the static list's order and drops template names it does not contain.
                // Each match is cloned before it is changed. For example, the Autolykos2 entry
                // with value 0 ends up disabled, while Kawpow (RVN) at 33 Kilo keeps its
                // constructed Enabled state.
                foreach (var algoInfo in AlgorithmManager.GetStaticAlgorithmList())
                {
                    var loopHashrateSettings = algos.Find(d => d.Algorithm == algoInfo.Algorithm);
                    if (loopHashrateSettings != null)
                    {
                        loopHashrateSettings = loopHashrateSettings.Clone() as AlgorithmSettings;
                        if (loopHashrateSettings.HashrateValue == 0)
                        {
                            // disable algorithms by default which have no hashrate value
                            loopHashrateSettings.Enabled = false;
                        }

                        loopHashrateSettings.UseCustomHashrate = true;

                        profitProfileNvidia.AlgorithmSettingsList.Add(loopHashrateSettings);
                    }
                }

                this.UpdateProfitEngineSettings(profitProfileNvidia);
                this.CommitItem(profitProfileNvidia);
            }

            // no CPU item existing: add new
            if (GetAll().Find(d => d.PredefinedType == ProfitProfilePredefinedType.IntelCPU) == null)
            {
                // This check is independent of the block above, so a CPU profile is added whenever
                // none exists, even if the AMD and Nvidia profiles were left untouched.
                var profitProfileIntel = this.CreateNewItem();

                profitProfileIntel.PredefinedType = ProfitProfilePredefinedType.IntelCPU;
                profitProfileIntel.Description = LocDefaults.CommonProfilePredefinedDescriptionIntelCpu;

                profitProfileIntel.ProfitEngineList.Add(this.CreateProfitEngine(Consts.ProfitSwitching.Engines.MinerGate));
                profitProfileIntel.ProfitEngineList.Add(this.CreateProfitEngine(Consts.ProfitSwitching.Engines.CpuMiner));

                // The CPU profile's algorithm settings come from the loaded Intel CPU benchmark
                // data.
                this.CreateIntelAlgorithmSettingsFromBenchmark(profitProfileIntel, DeviceBenchmarkLoader.LoadIntelCpu());

                this.CommitItem(profitProfileIntel);
            }
        }

        /// <summary>
        /// Builds one setting per static algorithm, taking name, hashrate and unit from the
        /// benchmark entry with the matching name, or a zero hashrate with the Exa prefix if there
        /// is none. If the benchmark data or its algorithm list is null, the method returns before
        /// adding settings and before UpdateProfitEngineSettings. The profile is then committed
        /// with its engines in insertion order and no priorities assigned.
        /// </summary>
        private void CreateIntelAlgorithmSettingsFromBenchmark(ProfitProfile profitProfileIntel, DeviceBenchmarkRoot benchmarkData)
        {
            if (benchmarkData?.Algorithms == null)
            {
                return;
            }
            foreach (var algoInfo in AlgorithmManager.GetStaticAlgorithmList())
            {
                var branchHashrateSettings = benchmarkData.Algorithms.Find(d => d.Name == algoInfo.Algorithm);

                AlgorithmSettings hashrateSettings;

                if (branchHashrateSettings == null)
                {
                    hashrateSettings = new AlgorithmSettings(algoInfo.Algorithm, 0, MetricPrefix.Exa);
                }
                else
                {
                    hashrateSettings = new AlgorithmSettings(
                        branchHashrateSettings.Name,
                        branchHashrateSettings.Hashrate,
                        branchHashrateSettings.Unit);
                }

                if (hashrateSettings != null)
                {
                    // Zero-hashrate entries, including every algorithm missing from the benchmark,
                    // end up disabled but are still added to the profile.
                    if (hashrateSettings.HashrateValue == 0)
                    {
                        // disable algorithms by default which have no hashrate value
                        hashrateSettings.Enabled = false;
                    }

                    hashrateSettings.UseCustomHashrate = true;

                    profitProfileIntel.AlgorithmSettingsList.Add(hashrateSettings);
                }
            }
            this.UpdateProfitEngineSettings(profitProfileIntel);
        }

        /// <summary>
        /// Upgrade the switching profiles of all existing profit profiles
        /// </summary>
        private void AddCaldeRiaProfiles()
        {
            // Runs on every profile in the collection, predefined or not, each time the manager is
            // constructed.
            foreach (var profile in GetAll())
            {
                profile.SwitchingProfile.UpgradeTo70();
            }
        }

        /// <summary>
        /// Priorities are assigned only when no engine has a positive priority, so existing
        /// orderings are kept. Example: with factory order [A, B, C] and a profile holding C then
        /// A, A gets 1 and C gets 2. An engine not in the factory list keeps its value, so one at 0
        /// sorts ahead of both. The list is then sorted by ascending priority.
        /// </summary>
        private void UpdateProfitEngineSettings(ProfitProfile profile)
        {
            // make sure that engine settings are set
            var firstEngineWithPriority = profile.ProfitEngineList.Find(d => d.Priority > 0);

            // if missing, set default engine priority in the current order
            if (firstEngineWithPriority == null)
            {
                var priorites = Infrastructure.Engines.Common.Engine.EngineFactory.GetProfitSwitchingEnginePriority();
                var priority = 1;
                foreach (var currentEngine in priorites)
                {
                    var loopEngine = profile.ProfitEngineList.Find(d => d.EngineType == currentEngine);
                    if (loopEngine != null)
                    {
                        // The counter advances only for engines the profile contains, so the
                        // assigned numbers run consecutively from 1.
                        loopEngine.Priority = priority++;
                    }
                }
            }

            // Sort by engine priority
            profile.ProfitEngineList.Sort((x, y) => x.Priority.CompareTo(y.Priority));
        }

        /// <summary>
        /// Every engine created here starts enabled with only its type set; callers add
        /// command-line parameters where needed.
        /// </summary>
        private ProfitEngineSettings CreateProfitEngine(string engineType)
        {
            return new ProfitEngineSettings()
            {
                EngineType = engineType,
                Enabled = true
            };
        }

        /// <summary>
        /// Any type other than Profile is looked up in the group collection resolved from the
        /// object container.
        /// </summary>
        public IProfitProfile GetGenericProfile(int id, ProfitProfileType type)
        {
            if (type != ProfitProfileType.Profile)
            {
                return ObjectContainer.Get<IProfitGroupCM>().GetById(id);
            }
            else
            {
                return this.GetById(id);
            }
        }

        /// <summary>
        /// An id of -1 yields the localised default label in brackets. Otherwise the description
        /// comes from GetCurrentById on this collection or the group collection. A missing item or
        /// empty description falls back to the bracketed not-exists label, so the returned name is
        /// never null or empty.
        /// </summary>
        public string GetProfitProfileNameCurrentWorking(int id, ProfitProfileType type)
        {
            string name;

            if (id == -1)
            {
                name = "[" + Loc.GetString("Common.RuleGroup.Default") + "]";
            }
            else if (type != ProfitProfileType.Profile)
            {
                name = ObjectContainer.Get<IProfitGroupCM>().GetCurrentById(id)?.Description;
            }
            else
            {
                name = this.GetCurrentById(id)?.Description;
            }

            if (string.IsNullOrEmpty(name))
            {
                name = "[" + Loc.GetString(LocDefaults.CommonProfilePredefinedDescriptionNotExists) + "]";
            }

            return name;
        }

        public ProfitProfile GetEffectiveProfile(int id, ProfitProfileType type)
        {
            var profile = this.GetGenericProfile(id, type);

            return this.GetEffectiveProfile(profile);
        }

        /// <summary>
        /// Null input, and a group whose member list is null or empty, both yield null. A group
        /// resolves to the profile whose id is in its first ProfileCountList entry, looked up in
        /// this collection with GetById.
        /// </summary>
        public ProfitProfile GetEffectiveProfile(IProfitProfile profile)
        {
            ProfitProfile effectiveProfile = null;
            if (profile != null)
            {
                if (profile.Type == ProfitProfileType.Profile)
                {
                    effectiveProfile = profile as ProfitProfile;
                }
                else
                {
                    var group = profile as ProfitGroup;

                    if (group.ProfileCountList != null && group.ProfileCountList.Count > 0)
                    {
                        // for groups: return first profile in the list
                        effectiveProfile = this.GetById(group.ProfileCountList[0].ProfileId);
                    }
                }
            }
            return effectiveProfile;
        }

        /// <summary>
        /// Records the oldId to newId pairing in the profit profile section of the shared mappings.
        /// </summary>
        public override void AddIdMapping(int oldId, int newId, CollectionIdMappings idMappings)
        {
            idMappings.ProfitProfileList.Add(oldId, newId);
        }
    }
}
