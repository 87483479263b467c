/*
 * Holds the fixed catalogue of device settings for the Sgminer and Claymore profile engines, built
 * once as a static list. Each entry pairs a localized label with its engine, its
 * DeviceSettingName, a per-device flag, and ValueMetadata for type, range or choice list. Callers
 * read the catalogue by engine with GetList, or look up one entry or its label by
 * DeviceSettingName. Labels are fetched from Loc once, when the type initializes, and are not
 * refreshed afterwards.
 */
using System.Collections.Generic;
using System.Linq;

namespace CaldeRia.Infrastructure.Contracts.Devices
{
    public class DeviceSettings
    {
        /// <summary>
        /// Maps list labels to option values: Auto to -1, Eth to 0, Dual to 1; ListValueMetadata
        /// turns the numbers into strings. It must be declared above _list, because static
        /// initializers run in textual order and _list reads this field.
        /// </summary>
        private static readonly Dictionary<string, int> _claymoreMiningMode = new Dictionary<string, int>()
        {
            {CaldeRia.Localization.Loc.Auto() ,-1},
            {CaldeRia.Localization.Loc.Eth() ,0},
            {CaldeRia.Localization.Loc.Dual() ,1}
        };

        /// <summary>
        /// Option values 0, 1 and 2 for the Claymore serialization choice; that entry in _list
        /// defaults to the first label. It is declared before _list for the same ordering reason.
        /// </summary>
        private static readonly Dictionary<string, int> _claymoreInitSerialization = new Dictionary<string, int>()
        {
            {CaldeRia.Localization.Loc.SequentialMiding() ,0},
            {CaldeRia.Localization.Loc.Parallelmining() ,1},
            {CaldeRia.Localization.Loc.Bios2() ,2}
        };

        /// <summary>
        /// The fourth constructor argument is PerDevice. The Gpu entry pairs the display list All,
        /// 1..25 with the value list -1, 1..25 by position, so All stores -1 (the same number as
        /// DeviceSettingValues.AllDeviceId) and label 3 stores 3. Sgminer ranges: GpuEngine
        /// 300-1500, GpuMemclock 150-2000, GpuFan 0-100 percent, GpuPowertune -20 to 20 percent,
        /// GpuVoltage 800-1300; the others keep the -1 defaults. Claymore reuses the engine, memory
        /// clock, powertune and voltage labels under its own Clay names with no limits, so display
        /// names are not unique keys.
        /// </summary>
        private static readonly List<DeviceSetting> _list = new List<DeviceSetting>
        {
            new DeviceSetting(CaldeRia.Localization.Loc.Gpu(), ProfileEngine.Sgminer, DeviceSettingName.Gpu, true, new ListValueMetadata(new List<string>() { CaldeRia.Localization.Loc.All() }.Union(GetNumberList(1,25)).ToList(),new List<string>() { "-1" }.Union(GetNumberList(1,25)).ToList(),CaldeRia.Localization.Loc.All())),
            new DeviceSetting(CaldeRia.Localization.Loc.RawIntensity(), ProfileEngine.Sgminer, DeviceSettingName.RawIntensity, true, new ValueMetadata(DeviceSettingDataType.Number)),
            new DeviceSetting(CaldeRia.Localization.Loc.XIntensity(), ProfileEngine.Sgminer, DeviceSettingName.XIntensity, true, new ValueMetadata(DeviceSettingDataType.Number)),
            new DeviceSetting(CaldeRia.Localization.Loc.GpuEngine(), ProfileEngine.Sgminer, DeviceSettingName.GpuEngine, true, new ValueMetadata(DeviceSettingDataType.Number, minValue: 300, maxValue: 1500)),
            new DeviceSetting(CaldeRia.Localization.Loc.GpuMemoryClock(), ProfileEngine.Sgminer, DeviceSettingName.GpuMemclock, true, new ValueMetadata(DeviceSettingDataType.Number, minValue: 150, maxValue: 2000)),
            new DeviceSetting(CaldeRia.Localization.Loc.GpuFan(), ProfileEngine.Sgminer, DeviceSettingName.GpuFan, true, new ValueMetadata(DeviceSettingDataType.Percent, minValue: 0, maxValue: 100)),
            new DeviceSetting(CaldeRia.Localization.Loc.GpuPowertune(), ProfileEngine.Sgminer, DeviceSettingName.GpuPowertune, true, new ValueMetadata(DeviceSettingDataType.Percent, minValue: -20, maxValue: 20)),
            new DeviceSetting(CaldeRia.Localization.Loc.AutoFan(), ProfileEngine.Sgminer, DeviceSettingName.AutoFan, false, new ValueMetadata(DeviceSettingDataType.Bool)),
            new DeviceSetting(CaldeRia.Localization.Loc.AutoGpu(), ProfileEngine.Sgminer, DeviceSettingName.AutoGpu, false, new ValueMetadata(DeviceSettingDataType.Bool)),
            new DeviceSetting(CaldeRia.Localization.Loc.GpuVoltage(), ProfileEngine.Sgminer, DeviceSettingName.GpuVoltage, false, new ValueMetadata(DeviceSettingDataType.Number, minValue: 800, maxValue: 1300)),
            new DeviceSetting(CaldeRia.Localization.Loc.GpuThreads(), ProfileEngine.Sgminer, DeviceSettingName.GpuThreads, false, new ValueMetadata(DeviceSettingDataType.Number)),
            new DeviceSetting(CaldeRia.Localization.Loc.GpuPlatform(), ProfileEngine.Sgminer, DeviceSettingName.GpuPlatform, false, new ValueMetadata(DeviceSettingDataType.Number)),
            new DeviceSetting(CaldeRia.Localization.Loc.GpuDyninterval(), ProfileEngine.Sgminer, DeviceSettingName.GpuDyninterval, false, new ValueMetadata(DeviceSettingDataType.Number)),
            new DeviceSetting(CaldeRia.Localization.Loc.Worksize(), ProfileEngine.Sgminer, DeviceSettingName.Worksize, true, new ValueMetadata(DeviceSettingDataType.Number)),
            new DeviceSetting(CaldeRia.Localization.Loc.ThreadConcurrency(), ProfileEngine.Sgminer, DeviceSettingName.ThreadConcurrency, true, new ValueMetadata(DeviceSettingDataType.Number)),
            new DeviceSetting(CaldeRia.Localization.Loc.Shaders(), ProfileEngine.Sgminer, DeviceSettingName.Shaders, true, new ValueMetadata(DeviceSettingDataType.Number)),
            new DeviceSetting(CaldeRia.Localization.Loc.LookupGap(), ProfileEngine.Sgminer, DeviceSettingName.LookupGap, true, new ValueMetadata(DeviceSettingDataType.Number)),
            new DeviceSetting(CaldeRia.Localization.Loc.Vectors() , ProfileEngine.Sgminer, DeviceSettingName.Vectors, true, new ValueMetadata(DeviceSettingDataType.Number)),
            new DeviceSetting(CaldeRia.Localization.Loc.TempCutoff(), ProfileEngine.Sgminer, DeviceSettingName.TempCutoff, true, new ValueMetadata(DeviceSettingDataType.Number)),
            new DeviceSetting(CaldeRia.Localization.Loc.TempOverheat(), ProfileEngine.Sgminer, DeviceSettingName.TempOverheat, true, new ValueMetadata(DeviceSettingDataType.Number)),
            new DeviceSetting(CaldeRia.Localization.Loc.TempTarget() , ProfileEngine.Sgminer, DeviceSettingName.TempTarget, true, new ValueMetadata(DeviceSettingDataType.Number)),
            new DeviceSetting(CaldeRia.Localization.Loc.ClaymoreMiningMode() , ProfileEngine.Claymore, DeviceSettingName.ClayEthAlgorithmMode, true, new ListValueMetadata(_claymoreMiningMode,CaldeRia.Localization.Loc.Auto())),
            new DeviceSetting(CaldeRia.Localization.Loc.ClaymoreIntensity() , ProfileEngine.Claymore, DeviceSettingName.ClayEthIntensity, true, new ValueMetadata(DeviceSettingDataType.Number)),
            new DeviceSetting(CaldeRia.Localization.Loc.ClaymoreDualSerialization() , ProfileEngine.Claymore, DeviceSettingName.ClayInitSerialization, false, new ListValueMetadata(_claymoreInitSerialization,CaldeRia.Localization.Loc.SequentialMiding())),
            new DeviceSetting(CaldeRia.Localization.Loc.ClaymoreDualIntensity() , ProfileEngine.Claymore, DeviceSettingName.ClayDualIntensity, true, new ValueMetadata(DeviceSettingDataType.Number)),
            new DeviceSetting(CaldeRia.Localization.Loc.ClaymoreWatchdog() , ProfileEngine.Claymore, DeviceSettingName.ClayWatchdog, false, new ValueMetadata(DeviceSettingDataType.Bool)),
            new DeviceSetting(CaldeRia.Localization.Loc.ClaymoreRestartMode() , ProfileEngine.Claymore, DeviceSettingName.ClayRestartMode, false, new ValueMetadata(DeviceSettingDataType.Number)),
            new DeviceSetting(CaldeRia.Localization.Loc.ClaymoreLowIntensityMode(), ProfileEngine.Claymore, DeviceSettingName.ClayLowIntensityMode, true, new ValueMetadata(DeviceSettingDataType.Number)),
            new DeviceSetting(CaldeRia.Localization.Loc.ClaymoreTargetGpuTemp(), ProfileEngine.Claymore, DeviceSettingName.ClayTargetGpuTemp, true, new ValueMetadata(DeviceSettingDataType.Number)),
            new DeviceSetting(CaldeRia.Localization.Loc.ClaymoreReduceDualIntensity(), ProfileEngine.Claymore, DeviceSettingName.ClayReduceDualIntensity, true, new ValueMetadata(DeviceSettingDataType.Number)),
            new DeviceSetting(CaldeRia.Localization.Loc.ClaymoreReduceIntensity(), ProfileEngine.Claymore, DeviceSettingName.ClayReduceIntensity, true, new ValueMetadata(DeviceSettingDataType.Number)),
            new DeviceSetting(CaldeRia.Localization.Loc.ClaymoreStopGpuTemp(), ProfileEngine.Claymore, DeviceSettingName.ClayStopGpuTemp, true, new ValueMetadata(DeviceSettingDataType.Number)),
            new DeviceSetting(CaldeRia.Localization.Loc.ClaymoreFanMax(), ProfileEngine.Claymore,DeviceSettingName.ClayFanMax, true, new ValueMetadata(DeviceSettingDataType.Number)),
            new DeviceSetting(CaldeRia.Localization.Loc.ClaymoreFanMin(), ProfileEngine.Claymore, DeviceSettingName.ClayFanMin, true, new ValueMetadata(DeviceSettingDataType.Number)),
            new DeviceSetting(CaldeRia.Localization.Loc.GpuEngine(), ProfileEngine.Claymore, DeviceSettingName.ClayGpuEngine, true, new ValueMetadata(DeviceSettingDataType.Number)),
            new DeviceSetting(CaldeRia.Localization.Loc.GpuMemoryClock(), ProfileEngine.Claymore, DeviceSettingName.ClayGpuMemClock, true, new ValueMetadata(DeviceSettingDataType.Number)),
            new DeviceSetting(CaldeRia.Localization.Loc.GpuPowertune(), ProfileEngine.Claymore, DeviceSettingName.ClayGpuPowertune, true, new ValueMetadata(DeviceSettingDataType.Number)),
            new DeviceSetting(CaldeRia.Localization.Loc.GpuVoltage(), ProfileEngine.Claymore, DeviceSettingName.ClayGpuVoltage, true, new ValueMetadata(DeviceSettingDataType.Number)),
            new DeviceSetting(CaldeRia.Localization.Loc.ClaymoreMemVoltage(), ProfileEngine.Claymore, DeviceSettingName.ClayGpuMemVoltage, true, new ValueMetadata(DeviceSettingDataType.Number)),
        };

        /// <summary>
        /// Returns a new list on each call, in declaration order, holding only that engine's
        /// entries; an engine with no entries gives an empty list.
        /// </summary>
        public static List<DeviceSetting> GetList(ProfileEngine profileEngine)
        {
            return _list.Where(a => a.ProfileEngine == profileEngine).ToList();
        }

        /// <summary>
        /// Returns the first entry with that name, or null if there is none; each DeviceSettingName
        /// is written once in _list.
        /// </summary>
        public static DeviceSetting GetBySettingName(DeviceSettingName name)
        {
            return _list.Find(a => a.Name == name);
        }

        /// <summary>
        /// Returns the label of the entry that GetBySettingName would return, or null when the name
        /// is not in the catalogue.
        /// </summary>
        public static string GetNameBySettingName(DeviceSettingName name)
        {
            var deviceSetting = _list.Find(a => a.Name == name);
            if (deviceSetting != null)
            {
                return deviceSetting.DisplayName;
            }
            return null;
        }

        /// <summary>
        /// Both ends are inclusive: (1, 25) yields the 25 strings "1" through "25", and a from
        /// greater than to yields an empty list. Calling it while _list is built works because a
        /// static method needs no initialized field.
        /// </summary>
        private static List<string> GetNumberList(int from, int to)
        {
            List<string> list = new List<string>();

            for (int i = from; i <= to; i++)
            {
                list.Add(i.ToString());
            }

            return list;


        }
    }
}
