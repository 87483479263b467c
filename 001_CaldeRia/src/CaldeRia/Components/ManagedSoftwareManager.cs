/*
 * Builds the lists of mining engines the UI offers: the profit-switching priority list, combo-box
 * items with icons, and the engines that support a given algorithm. Each list starts with built-in
 * engines from EngineFactory or a caller's basic list, then appends user-managed engines from the
 * managed-software manager. Engine details come from the engine config manager's effective info,
 * and any engine with no info is skipped.
 */
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Engines;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.GUI;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace CaldeRia.Components
{
    internal sealed class ManagedSoftwareManager
    {
        public ManagedSoftwareManager()
        { }

        public MinerEngineTypeList GetProfitSwitchingEngineTypes(bool includeCustomSoftware)
        {
            MinerEngineTypeList engines = new MinerEngineTypeList();
            // Built-in engines keep the factory's priority order. Managed engines in built-in
            // compatibility mode are appended after them in the order the manager returns them.
            engines.AddRange(Infrastructure.Entities.Engines.EngineFactory.GetProfitSwitchingEnginePriority());
            if (includeCustomSoftware)
            {
                foreach (Infrastructure.Contracts.Software.ManagedSoftware item in AppContext.Provider().ManagedSoftwareManager().GetManagedEngines(true))
                {
                    if (item.CompatibilityMode == Infrastructure.Contracts.Software.ManagedCompatibilityMode.LikeBuiltInManagedSoftware)
                        engines.Add(item.GetEngineType());
                }
            }
            return engines;
        }
        public List<SuperComboItem<string>> BuildEngineComboItems(bool showVersion, bool includeCustomSoftware, string[] engineTypes)
        {
            List<SuperComboItem<string>> list = new List<SuperComboItem<string>>();

            foreach (string id in engineTypes)
            {
                Infrastructure.Entities.Engines.EngineInfo info = AppContext.Provider().EngineConfigManager().GetEffectiveEngineInfo(id, true);
                // Each item gets two labels; only the second shows the version, and only when
                // showVersion is set and a version exists. Example: name "abc", info "OpenCL",
                // version "1.2" gives "[abc] OpenCL" and "[abc] (1.2) OpenCL".
                list.Add(new SuperComboItem<string>("[" + info.Name + "] " + info.Info, "[" + info.Name + "]" + (showVersion && !string.IsNullOrEmpty(info.Version) ? " (" + info.Version + ")" : string.Empty) + " " + info.Info, id, GetIcon(id)));
            }

            if (includeCustomSoftware)
            {
                foreach (Infrastructure.Contracts.Software.ManagedSoftware item in AppContext.Provider().ManagedSoftwareManager().GetManagedEngines(true))
                    list.Add(new SuperComboItem<string>("[" + item.GetDescription() + "] " + "(User Defined)", "[" + item.GetDescription() + "] " + "(User Defined)", item.GetEngineType(), GetIcon(item.GetEngineType())));
            }

            // Items whose Value equals BuiltInEngine.userDefined sort after all others, and the
            // rest sort by Description with culture-sensitive string.Compare. List.Sort is
            // unstable, so items that compare equal may end up in any order.
            list.Sort(delegate(SuperComboItem<string> pp, SuperComboItem<string> to)
                {
                    if (pp.Value == Infrastructure.Entities.Engines.BuiltInEngine.userDefined && to.Value == Infrastructure.Entities.Engines.BuiltInEngine.userDefined)
                        return 0;
                    if (pp.Value == Infrastructure.Entities.Engines.BuiltInEngine.userDefined)
                        return 1;
                    if (to.Value == Infrastructure.Entities.Engines.BuiltInEngine.userDefined)
                        return -1;
                    return string.Compare(pp.Description, to.Description);
                });
            return list;
        }
        private Image GetIcon(string engine)
        {
            // If the factory returns no engine, or the engine has no default info, info is null
            // and no icon is returned.
            string info = Infrastructure.Entities.Engines.EngineFactory.Create(engine)?.GetDefaultEngineInfo()?.Info;
            if (!string.IsNullOrEmpty(info))
            {
                bool cuda10 = info.Contains("CUDA 10");
                bool cuda8 = info.Contains("CUDA 8");
                bool cuda5 = info.Contains("CUDA 5");
                bool ocl = info.Contains("OpenCL");
                // The order of the checks matters. Info naming both CUDA 10 and CUDA 5 takes the
                // combined image before the CUDA 5-only one. CUDA 5 wins over OpenCL, and OpenCL
                // wins over any CUDA 10 or CUDA 8 mention. The generic/user-defined icon is
                // reached only when info is non-empty and matches none of these.
                if (cuda10 && cuda5)
                    return LocalizedResources.LoadImage38();
                else if (cuda5)
                    return LocalizedResources.LoadImage41();
                else if (ocl)
                    return LocalizedResources.LoadImage39();
                else if (cuda10 && cuda8)
                    return LocalizedResources.LoadImage37();
                else if (cuda10)
                    return LocalizedResources.LoadImage36();
                else if (cuda8)
                    return LocalizedResources.LoadImage40();
                else if (Infrastructure.Entities.Engines.EngineFactory.IsGenericOrUserDefined(engine))
                    return LocalizedResources.LoadImage59();
            }
            return null;
        }
        public MinerEngineTypeList GetEnginesForAlgorithm(string algorithm, MinerEngineTypeList basicList)
        {
            MinerEngineTypeList list = new MinerEngineTypeList();

            MinerEngineTypeList temp = GetMinersListDefaultOrderForAlgorithmPrivate(algorithm, basicList);
            list.AddRange(temp);

            foreach (var software in AppContext.Provider().ManagedSoftwareManager().GetManagedEngines(true))
            {
                // Managed engines are checked under their user engine type, and matching ones are
                // appended after the filtered basic list without removing duplicates.
                var engineInfo = AppContext.Provider().EngineConfigManager().GetEffectiveEngineInfo(software.GetUserEngineType(), true);
                if (engineInfo != null)
                {
                    if (engineInfo.SupportedAlgorithmList.HasItem(algorithm))
                        list.Add(software.GetUserEngineType());
                }
            }
            return list;
        }
        MinerEngineTypeList GetMinersListDefaultOrderForAlgorithmPrivate(string algorithm, MinerEngineTypeList basicList)
        {
            MinerEngineTypeList list = new MinerEngineTypeList();

            MinerEngineTypeList allBasicEnginesList = basicList;

            if (algorithm == Stat.Algorithm.nil)
            {
                // For the nil algorithm, the method returns the caller's basicList instance
                // itself. GetEnginesForAlgorithm copies it into a new list, so the caller's list
                // is not changed there.
                list = allBasicEnginesList;
            }
            else
            {
                foreach (string s in allBasicEnginesList)
                {
                    var engineInfo = AppContext.Provider().EngineConfigManager().GetEffectiveEngineInfo(s, true);
                    if (engineInfo != null)
                    {
                        if ((engineInfo.SupportedAlgorithmList).HasItem(algorithm))
                        {
                            list.Add(s);
                        }
                    }
                }
            }

            return list;
        }


    }

}
