/*
 * Turns one mining device's raw status into display strings and cloud web models for the mining
 * UI. Each instance holds a miner, that device's status and optional rig-level stats. Most GPU
 * readings are taken from the system GPU status that a managed miner maps by device ID, and fall
 * back to the miner-reported device status when no mapping exists. The status, progress, speed,
 * description and additional-info methods build markup strings with <br />, <large> and <small>
 * tags alongside numeric model fields. Three static members, a coin calculator, a display profile
 * manager and the config from the object container, are shared by all instances and set once when
 * the type is initialised.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using GARVARO.Infrastructure.Utils;

namespace CaldeRia.App.Shared.MiningUi.Presentation
{
    public class DevicePresentation
    {
        /// <summary>
        /// Shared by every instance. It is used only in GetSpeed, to add a power-efficiency line
        /// when that appearance setting is on.
        /// </summary>
        static global::CaldeRia.Infrastructure.Mining.Currency.CoinCalculator coinCalculator =
            new global::CaldeRia.Infrastructure.Mining.Currency.CoinCalculator(false);

        /// <summary>
        /// Formats every temperature string in this class and is shared across instances.
        /// </summary>
        static global::CaldeRia.App.Shared.MiningUi.DisplayProfiles.DisplayProfileManager ThemeManager =
            new global::CaldeRia.App.Shared.MiningUi.DisplayProfiles.DisplayProfileManager();

        /// <summary>
        /// Resolved from the object container when the type is first initialised. GetSpeed checks
        /// it for null before reading its appearance settings.
        /// </summary>
        static global::CaldeRia.App.Shared.Settings.ConfigData Config =
            GARVARO.Infrastructure.ObjectContainer.Get<global::CaldeRia.App.Shared.Settings.ConfigData>();

        /// <summary>
        /// Optional rig-level stats, read only by the ASIC fan and frequency paths. GetAsicFanList
        /// dereferences it without a null check, so its callers test it first.
        /// </summary>
        private global::CaldeRia.Infrastructure.Contracts.Status.StatsStatus m_StatsStatus;
        private global::CaldeRia.Infrastructure.Contracts.Status.DeviceStatus m_DeviceStatus;
        /// <summary>
        /// The same object as m_Miner when that miner is a ManagedMiner, otherwise null. A null
        /// value turns off the system GPU mapping path.
        /// </summary>
        private global::CaldeRia.Infrastructure.Contracts.Miner.MinerBase m_Miner;
        private global::CaldeRia.Infrastructure.Contracts.Miner.ManagedMiner m_ManagedMiner;

        /// <summary>
        /// statsStatus may be omitted. deviceStatus is dereferenced without null checks by most
        /// methods, so it must be provided.
        /// </summary>
        public DevicePresentation(
            global::CaldeRia.Infrastructure.Contracts.Miner.MinerBase miner,
            global::CaldeRia.Infrastructure.Contracts.Status.DeviceStatus deviceStatus,
            global::CaldeRia.Infrastructure.Contracts.Status.StatsStatus statsStatus = null)
        {
            m_Miner = miner;
            // The as operator yields null for miners that are not ManagedMiner, which makes
            // IsSupportedGpuBus false for them.
            m_ManagedMiner = miner as global::CaldeRia.Infrastructure.Contracts.Miner.ManagedMiner;
            m_DeviceStatus = deviceStatus;
            m_StatsStatus = statsStatus;
        }

        /// <summary>
        /// Maps the device state to a localized, coloured label and a matching web state. The label
        /// is returned both with markup and as plain text.
        /// </summary>
        public global::CaldeRia.Infrastructure.Cloud.WebModels.StatusInfoModel GetStatus()
        {
            global::CaldeRia.Infrastructure.Cloud.WebModels.StatusInfoModel model =
                new global::CaldeRia.Infrastructure.Cloud.WebModels.StatusInfoModel();

            // The default item has empty text and colour, so an unsupported type or an unmatched
            // state gives empty display strings and leaves model.State unset.
            global::CaldeRia.App.Shared.MiningUi.Presentation.MarkupItem mi = new global::CaldeRia.App.Shared.MiningUi.Presentation.MarkupItem();
            global::CaldeRia.Infrastructure.Contracts.Status.DeviceState ds = this.m_DeviceStatus.State;

            // Device types other than Gpu, Fpga, Asic and Cpu keep the empty default item.
            if (IsValidType())
            {
                if (ds == global::CaldeRia.Infrastructure.Contracts.Status.DeviceState.Enabled)
                {
                    // The trailing false means not bold, so GetFormatted wraps the text with this
                    // colour only.
                    mi = new global::CaldeRia.App.Shared.MiningUi.Presentation.MarkupItem(global::CaldeRia.Localization.LocStr.Enabled, global::CaldeRia.Branding.Theme.Colors.Success, false);
                    model.State = global::CaldeRia.Infrastructure.Cloud.WebModels.MinerStateModel.Enabled;
                }
                else if (ds == global::CaldeRia.Infrastructure.Contracts.Status.DeviceState.Disabled)
                {
                    mi = new global::CaldeRia.App.Shared.MiningUi.Presentation.MarkupItem(global::CaldeRia.Localization.LocStr.Disabled, global::CaldeRia.Branding.Theme.Colors.Offline, false);
                    model.State = global::CaldeRia.Infrastructure.Cloud.WebModels.MinerStateModel.Disabled;
                }
                else if (ds == global::CaldeRia.Infrastructure.Contracts.Status.DeviceState.Dead)
                {
                    mi = new global::CaldeRia.App.Shared.MiningUi.Presentation.MarkupItem(global::CaldeRia.Localization.LocStr.DeadDevice, global::CaldeRia.Branding.Theme.Colors.Error, false);
                    model.State = global::CaldeRia.Infrastructure.Cloud.WebModels.MinerStateModel.DeadDevice;
                }
                else if (ds == global::CaldeRia.Infrastructure.Contracts.Status.DeviceState.Sick)
                {
                    mi = new global::CaldeRia.App.Shared.MiningUi.Presentation.MarkupItem(global::CaldeRia.Localization.LocStr.SickDevice, global::CaldeRia.Branding.Theme.Colors.Error, false);
                    model.State = global::CaldeRia.Infrastructure.Cloud.WebModels.MinerStateModel.SickDevice;
                }
            }

            // CombinedDisplay carries the colour markup from MarkupItem.GetFormatted, while
            // StatusDisplay holds only the localized text.
            model.CombinedDisplay = mi.GetFormatted();
            model.StatusDisplay = mi.PlainText;

            return model;
        }

        /// <summary>
        /// True for exactly the four device types that GetDeviceName labels. It gates both
        /// GetStatus and GetDescription.
        /// </summary>
        public bool IsValidType()
        {
            global::CaldeRia.Infrastructure.Contracts.Devices.DeviceType type = GetDeviceType();

            return type == global::CaldeRia.Infrastructure.Contracts.Devices.DeviceType.Gpu ||
                type == global::CaldeRia.Infrastructure.Contracts.Devices.DeviceType.Fpga ||
                type == global::CaldeRia.Infrastructure.Contracts.Devices.DeviceType.Asic ||
                type == global::CaldeRia.Infrastructure.Contracts.Devices.DeviceType.Cpu;
        }

        public global::CaldeRia.Infrastructure.Contracts.Devices.DeviceType GetDeviceType()
        {
            return this.m_DeviceStatus.Type;
        }

        /// <summary>
        /// Puts a localized type label in front of the miner's own name string, which is built from
        /// the type, the device ID and the friendly name.
        /// </summary>
        public string GetDeviceName()
        {
            // Stays empty for other types, so the result then starts with a single space.
            string type = string.Empty;

            global::CaldeRia.Infrastructure.Contracts.Devices.DeviceType deviceType = GetDeviceType();
            if (deviceType == global::CaldeRia.Infrastructure.Contracts.Devices.DeviceType.Gpu)
            {
                type = global::CaldeRia.Localization.LocStr.Gpu;
            }
            else if (deviceType == global::CaldeRia.Infrastructure.Contracts.Devices.DeviceType.Fpga)
            {
                type = global::CaldeRia.Localization.LocStr.Fpga;
            }
            else if (deviceType == global::CaldeRia.Infrastructure.Contracts.Devices.DeviceType.Asic)
            {
                type = global::CaldeRia.Localization.LocStr.Asic;
            }
            else if (deviceType == global::CaldeRia.Infrastructure.Contracts.Devices.DeviceType.Cpu)
            {
                type = global::CaldeRia.Localization.LocStr.Cpu;
            }


            // m_Miner decides the final name layout; this class only supplies the pieces.
            return type + " " + this.m_Miner.GetDeviceNameString(this.m_DeviceStatus.Type, this.m_DeviceStatus.ID, GetDeviceNameFriendly());
        }

        /// <summary>
        /// Uses the mapped system GPU's name when a valid GPU mapping exists and that name is
        /// non-empty. Otherwise it uses the miner-reported name.
        /// </summary>
        private string GetDeviceNameFriendly()
        {
            string name = m_DeviceStatus.Name;

            if (IsSupportedGpuBus())
            {
                global::CaldeRia.Infrastructure.Contracts.Status.System.GpuStatus mGpu = GetSystemGpuStatus();
                if (mGpu != null && !string.IsNullOrEmpty(mGpu.Name))
                {
                    name = mGpu.Name;
                }
            }

            return name;
        }

        /// <summary>
        /// For GPUs, builds a line with the optional bus ID, the load percentage under the
        /// intensity label, and the work size when Intensity is set. FPGA and ASIC devices get only
        /// their name, and other types get an empty string.
        /// </summary>
        public string GetDeviceAdditional()
        {
            bool isGpu = GetDeviceType() == global::CaldeRia.Infrastructure.Contracts.Devices.DeviceType.Gpu;

            if (isGpu)
            {
                // A missing mapped status yields 0, and a bus ID of 0 or less is left out of the
                // text.
                int busId = this.GetMappedStatus()?.PciBusId ?? 0;
                string busIdString = string.Empty;
                if (busId > 0)
                {
                    busIdString = global::CaldeRia.Localization.Loc.GetStringColonSpace(global::CaldeRia.Localization.LocStr.PciBusIdCS) + busId + " ";
                }

                // Example: bus 3, load 97 and Intensity "22" give the bus label and 3, then the
                // intensity label and 97%, then the work-size label and 22, each label localized.
                return busIdString +
                    global::CaldeRia.Localization.Loc.GetStringColonSpace(global::CaldeRia.Localization.LocStr.ParamIntensity) + this.GetGpuActivity() +
                    "%" + ((!string.IsNullOrEmpty(this.m_DeviceStatus.Intensity)) ? " " + global::CaldeRia.Localization.Loc.GetStringColonSpace(global::CaldeRia.Localization.LocStr.ParamWorkSize) + this.m_DeviceStatus.Intensity : string.Empty);
            }
            else if (GetDeviceType() == global::CaldeRia.Infrastructure.Contracts.Devices.DeviceType.Fpga || GetDeviceType() == global::CaldeRia.Infrastructure.Contracts.Devices.DeviceType.Asic)
            {
                // Unlike the GPU branch, the label here is joined with a literal ": " rather than
                // through Loc.GetStringColonSpace.
                return global::CaldeRia.Localization.LocStr.Name + ": " + this.m_DeviceStatus.Name;
            }

            return string.Empty;
        }

        /// <summary>
        /// Structured counterpart of GetDeviceAdditional that returns a label/value model. The work
        /// size is passed as a third value only when Intensity is non-empty, and the result is null
        /// for types other than GPU, FPGA and ASIC.
        /// </summary>
        public global::CaldeRia.Infrastructure.Cloud.WebModels.LinePropertyModel GetDeviceAdditionalProperty()
        {
            bool isGpu = GetDeviceType() == global::CaldeRia.Infrastructure.Contracts.Devices.DeviceType.Gpu;

            if (isGpu)
            {
                if (string.IsNullOrEmpty(this.m_DeviceStatus.Intensity))
                    return new global::CaldeRia.Infrastructure.Cloud.WebModels.LinePropertyModel(global::CaldeRia.Localization.LocStr.ParamIntensity, this.GetGpuActivity().ToString());
                else
                    return new global::CaldeRia.Infrastructure.Cloud.WebModels.LinePropertyModel(global::CaldeRia.Localization.LocStr.ParamIntensityWorkSize, this.GetGpuActivity().ToString(), this.m_DeviceStatus.Intensity);
            }
            else if (GetDeviceType() == global::CaldeRia.Infrastructure.Contracts.Devices.DeviceType.Fpga || GetDeviceType() == global::CaldeRia.Infrastructure.Contracts.Devices.DeviceType.Asic)
                return new global::CaldeRia.Infrastructure.Cloud.WebModels.LinePropertyModel(global::CaldeRia.Localization.LocStr.NameCS, this.m_DeviceStatus.Name);

            return null;
        }

        /// <summary>
        /// Returns the mapped system GPU status when the mapping is valid, otherwise the device
        /// status itself; both serve as IGpuDeviceStatus. Callers null-check the result because the
        /// mapped lookup can return null.
        /// </summary>
        public global::CaldeRia.Infrastructure.Contracts.Devices.IGpuDeviceStatus GetMappedStatus()
        {
            if (IsSupportedGpuBus())
            {
                return this.GetSystemGpuStatus();
            }

            return this.m_DeviceStatus;
        }

        /// <summary>
        /// Builds a markup description: the quoted device name, an optional subvendor and memory
        /// line, the coloured status, then the additional line. It returns an empty string for
        /// unsupported types.
        /// </summary>
        public string GetDescription()
        {
            if (this.IsValidType())
            {
                global::CaldeRia.Infrastructure.Contracts.Devices.IGpuDeviceStatus mGpu = this.GetMappedStatus();
                string gpuAdditional = string.Empty;
                if (mGpu != null)
                {
                    List<string> items = new List<string>();
                    if (!string.IsNullOrEmpty(mGpu.SubvendorName))
                    {
                        items.Add(mGpu.SubvendorName);
                    }
                    if (mGpu.TotalMemory > 0)
                    {
                        // TotalMemory is divided by 1024 and rounded to one decimal. For example,
                        // 4000 gives 3.90625, which is shown as 3.9GB, followed by the memory
                        // vendor and then the memory type in parentheses when those are set.
                        string memory = Math.Round((decimal)mGpu.TotalMemory / 1024, 1) + "GB";

                        if (!string.IsNullOrEmpty(mGpu.MemoryVendor))
                        {
                            memory += " " + mGpu.MemoryVendor;
                        }
                        if (!string.IsNullOrEmpty(mGpu.MemoryType))
                        {
                            memory += " (" + mGpu.MemoryType + ")";
                        }
                        items.Add(memory);
                    }

                    if (items.Count > 0)
                    {
                        // The <br /> is added only when there is at least one item, so an empty
                        // list adds nothing to the description.
                        gpuAdditional = String.Join(", ", items) + "<br />";
                    }
                }

                // Calls GetStatus again to get the coloured state label.
                return "\"" + this.GetDeviceName() + "\" " + gpuAdditional + this.GetStatus().CombinedDisplay + "<br />" + this.GetDeviceAdditional();
            }

            return string.Empty;
        }


        /// <summary>
        /// Fills the device info web model. ASICs get voltage, frequency, extra text and per-device
        /// fan RPMs; every other type gets clocks, voltage, activity and hotspot and memory
        /// temperatures.
        /// </summary>
        public global::CaldeRia.Infrastructure.Cloud.WebModels.DeviceInfoModel GetDeviceInfoModel()
        {
            global::CaldeRia.Infrastructure.Contracts.Devices.DeviceType type = this.GetDeviceType();

            global::CaldeRia.Infrastructure.Cloud.WebModels.DeviceInfoModel model = new global::CaldeRia.Infrastructure.Cloud.WebModels.DeviceInfoModel();
            // The enum is stored as its name string, looked up through PerformanceEnum by its
            // integer value.
            model.DeviceType = GARVARO.Infrastructure.PerformanceEnum<global::CaldeRia.Infrastructure.Contracts.Devices.DeviceType>.GetString((int)type);

            // Every non-ASIC type, including CPU and FPGA, takes this GPU-style path.
            if (type != global::CaldeRia.Infrastructure.Contracts.Devices.DeviceType.Asic)
            {
                model.GpuClock = GetCoreClock();
                model.GpuMemoryClock = GetMemoryClock();
                // string.Format with "{0}" formats the voltage using the current culture.
                model.GpuVoltage = string.Format("{0}", GetGpuVoltage());
                model.Voltage = GetVoltage();
                model.GpuPowertune = this.m_DeviceStatus.Powertune;
                model.GpuActivity = GetGpuActivity();
                model.MemoryTemperature = SafeConvert.ToInt32(GetMemoryTemperature());
                model.HotspotTemperature = SafeConvert.ToInt32(GetHotspotTemperature());
            }
            else
            {
                if (type == global::CaldeRia.Infrastructure.Contracts.Devices.DeviceType.Asic)
                {
                    model.Voltage = this.m_DeviceStatus.Voltage;
                    model.Frequency = this.m_DeviceStatus.Frequency;
                    model.Additional = this.m_DeviceStatus.Additional;
                    // Without stats the fan list is empty rather than null, which also keeps
                    // GetAsicFanList from reading a null m_StatsStatus.
                    model.AsicFanList = this.m_StatsStatus != null ? this.GetAsicFanList() : new List<int>();
                }
            }

            // These readings are filled for every type, each preferring the mapped system GPU
            // value when there is one.
            model.FanSpeed = GetFanSpeed();
            model.FanPercent = GetEffectiveFanPercent();
            model.Temperature = SafeConvert.ToInt32(GetGpuTemperature());
            // Stays 0 unless the device reports chip temperature support.
            model.ChipTemperature = SafeConvert.ToInt32(GetAsicChipTemp());
            model.PowerUsage = this.m_Miner.GetEffectivePowerUsageInt(this.m_DeviceStatus);

            model.Name = GetDeviceNameFriendly();
            model.PciBusId = this.m_DeviceStatus.PciBusId;

            // Total memory falls back to the device status only when no system GPU is mapped,
            // while the subvendor always comes from the device status.
            model.TotalMemory = this.GetSystemGpuStatus()?.TotalMemory ?? this.m_DeviceStatus.TotalMemory;
            model.SubvendorName = this.m_DeviceStatus.SubvendorName;
            // The vendor is General when no system GPU is mapped.
            model.GpuVendor = this.GetSystemGpuStatus()?.GpuVendor ?? global::CaldeRia.Infrastructure.Contracts.GPU.GpuVendor.General;

            return model;
        }

        /// <summary>
        /// Builds "core MHz, memory MHz" with an optional voltage. Values above 2 are shown as they
        /// are with two decimals; values in (0, 2] are multiplied by 1000, so 0.85 becomes 850mV; 0
        /// or less leaves the voltage out.
        /// </summary>
        public string GetClock()
        {
            double gpuVoltage = GetGpuVoltage();
            string voltage = string.Empty;
            if (gpuVoltage > 2)
            {
                voltage = global::CaldeRia.Localization.Loc.GetStringColonSpace(global::CaldeRia.Localization.LocStr.Voltage) + FormatHelper.FormatValueDec(GetGpuVoltage(), 2) + "mV";
            }
            else if (gpuVoltage > 0)
            {
                voltage = global::CaldeRia.Localization.Loc.GetStringColonSpace(global::CaldeRia.Localization.LocStr.Voltage) + SafeConvert.ToInt32(gpuVoltage * 1000).ToString() + "mV";
            }

            return global::CaldeRia.Localization.Loc.GetStringColonSpace(global::CaldeRia.Localization.LocStr.ParamCore) + this.GetCoreClock() + "MHz " + global::CaldeRia.Localization.Loc.GetStringColonSpace(global::CaldeRia.Localization.LocStr.ParamMemory) + this.GetMemoryClock() + "MHz" + (voltage.Length > 0 ? " " + voltage : string.Empty);
        }

        /// <summary>
        /// True only for a GPU under a ManagedMiner whose GPU mapping is valid. Every system-status
        /// lookup below passes through this check.
        /// </summary>
        private bool IsSupportedGpuBus()
        {
            return GetDeviceType() == global::CaldeRia.Infrastructure.Contracts.Devices.DeviceType.Gpu && m_ManagedMiner != null && m_ManagedMiner.IsValidGpuMapping();
        }

        /// <summary>
        /// Null unless IsSupportedGpuBus holds. The managed miner resolves the entry from the
        /// device ID.
        /// </summary>
        private global::CaldeRia.Infrastructure.Contracts.Status.System.GpuStatus GetSystemGpuStatus()
        {
            global::CaldeRia.Infrastructure.Contracts.Status.System.GpuStatus mGpu = null;
            if (IsSupportedGpuBus())
            {
                mGpu = this.m_ManagedMiner.GetSystemGpuStatus(this.m_DeviceStatus.ID);
            }

            return mGpu;
        }
        /// <summary>
        /// This and the following sensor getters share one pattern. Without a mapped system GPU
        /// they return the miner-reported field; otherwise they return the matching system sensor,
        /// converted with SensorValues.GetInt or GetDouble.
        /// </summary>
        private int GetCoreClock()
        {
            global::CaldeRia.Infrastructure.Contracts.Status.System.GpuStatus mGpu = GetSystemGpuStatus();
            if (mGpu == null)
            {
                return this.m_DeviceStatus.GpuClock;
            }
            else
            {
                return global::CaldeRia.Infrastructure.Contracts.Status.System.SensorValues.GetInt(mGpu.CoreClock);
            }
        }

        private int GetMemoryClock()
        {
            global::CaldeRia.Infrastructure.Contracts.Status.System.GpuStatus statusGPU = GetSystemGpuStatus();
            if (statusGPU == null)
            {
                return m_DeviceStatus.MemoryClock;
            }
            else
            {
                return global::CaldeRia.Infrastructure.Contracts.Status.System.SensorValues.GetInt(statusGPU.MemoryClock);
            }
        }

        /// <summary>
        /// Fan duty in percent, read by GetDeviceInfoModel and GetFan.
        /// </summary>
        public int GetEffectiveFanPercent()
        {
            global::CaldeRia.Infrastructure.Contracts.Status.System.GpuStatus statusGPU = GetSystemGpuStatus();
            if (statusGPU == null)
            {
                return this.m_DeviceStatus.FanPercent;
            }
            else
            {

                return global::CaldeRia.Infrastructure.Contracts.Status.System.SensorValues.GetInt(statusGPU.FanPercent);
            }
        }

        /// <summary>
        /// The mapped path reads the FanRpm sensor, and the fallback reads the device status
        /// FanSpeed.
        /// </summary>
        private int GetFanSpeed()
        {
            global::CaldeRia.Infrastructure.Contracts.Status.System.GpuStatus statusGPU = GetSystemGpuStatus();
            if (statusGPU == null)
            {
                return this.m_DeviceStatus.FanSpeed;
            }
            else
            {
                return global::CaldeRia.Infrastructure.Contracts.Status.System.SensorValues.GetInt(statusGPU.FanRpm);
            }
        }

        /// <summary>
        /// The load reading, which GetDeviceAdditional shows as the intensity percentage.
        /// </summary>
        private int GetGpuActivity()
        {
            global::CaldeRia.Infrastructure.Contracts.Status.System.GpuStatus mGPU = GetSystemGpuStatus();
            if (mGPU == null)
            {
                return this.m_DeviceStatus.GpuActivity;
            }
            else
            {
                return global::CaldeRia.Infrastructure.Contracts.Status.System.SensorValues.GetInt(mGPU.Load);
            }
        }

        /// <summary>
        /// Returns a double, but the mapped path still goes through GetInt, so mapped temperatures
        /// are whole numbers.
        /// </summary>
        private double GetGpuTemperature()
        {
            global::CaldeRia.Infrastructure.Contracts.Status.System.GpuStatus mGPU = GetSystemGpuStatus();
            if (mGPU == null)
            {
                return this.m_DeviceStatus.Temperature;
            }
            else
            {
                return global::CaldeRia.Infrastructure.Contracts.Status.System.SensorValues.GetInt(mGPU.Temperature);
            }
        }

        private int GetHotspotTemperature()
        {
            global::CaldeRia.Infrastructure.Contracts.Status.System.GpuStatus mGPU = GetSystemGpuStatus();
            if (mGPU == null)
            {
                return this.m_DeviceStatus.HotspotTemperature;
            }
            else
            {
                return global::CaldeRia.Infrastructure.Contracts.Status.System.SensorValues.GetInt(mGPU.HotspotTemperature);
            }
        }

        private int GetMemoryTemperature()
        {
            global::CaldeRia.Infrastructure.Contracts.Status.System.GpuStatus mGPU = GetSystemGpuStatus();
            if (mGPU == null)
            {
                return this.m_DeviceStatus.MemoryTemperature;
            }
            else
            {
                return global::CaldeRia.Infrastructure.Contracts.Status.System.SensorValues.GetInt(mGPU.MemoryTemperature);
            }
        }

        /// <summary>
        /// Unlike the getters above, this one ignores the system GPU mapping and reads the device
        /// status directly.
        /// </summary>
        private double GetAsicChipTemp()
        {
            if (this.m_DeviceStatus.SupportsChipTemperature)
            {
                return this.m_DeviceStatus.ChipTemperature;
            }

            return 0;
        }

        /// <summary>
        /// Returns the raw value; GetClock decides whether to treat it as volts or millivolts.
        /// </summary>
        private double GetGpuVoltage()
        {
            global::CaldeRia.Infrastructure.Contracts.Status.System.GpuStatus mGPU = GetSystemGpuStatus();
            if (mGPU == null)
            {
                return this.m_DeviceStatus.GpuVoltage;
            }
            else
            {
                return global::CaldeRia.Infrastructure.Contracts.Status.System.SensorValues.GetDouble(mGPU.Voltage);
            }
        }

        /// <summary>
        /// Returns the same value as GetGpuVoltage. GetDeviceInfoModel stores it in both
        /// GpuVoltage, as a string, and Voltage.
        /// </summary>
        private double GetVoltage()
        {
            return GetGpuVoltage();
        }

        /// <summary>
        /// Wraps the fan percentage in &lt;large&gt; tags. The RPM is added in parentheses only
        /// when it is requested and is above 0.
        /// </summary>
        public string GetFan(bool large, bool includeRpm)
        {
            int fan = this.GetEffectiveFanPercent();
            string rpm = string.Empty;

            if (includeRpm && GetFanSpeed() > 0)
            {
                rpm = " (" + GetFanSpeed() + " " + global::CaldeRia.Localization.Loc.GetString(global::CaldeRia.Localization.LocStr.ParamRpm) + ")";
            }

            if (large)
                return "<large>" + fan + "%" + rpm + "</large>";
            return "<large>" + fan + "%" + rpm + "</large>";
        }

        /// <summary>
        /// Large mode returns the main temperature plus hotspot and memory lines when those
        /// readings exist. Otherwise only the main temperature is returned, wrapped in
        /// &lt;large&gt;.
        /// </summary>
        public string GetTemperature(bool large)
        {
            if (large)
            {
                string gpuTemerature = ThemeManager.FormatTemperature(false, GetGpuTemperature(), false, true);
                int hotspotTemperature = GetHotspotTemperature();
                int memoryTemperature = GetMemoryTemperature();
                // Readings of zero or below are treated as absent.
                if (hotspotTemperature > 0 || memoryTemperature > 0)
                {
                    List<string> others = new List<string>();
                    if (hotspotTemperature > 0)
                    {
                        others.Add(global::CaldeRia.Localization.Loc.GetStringColonSpace(global::CaldeRia.Localization.LocStr.ParamHotspot) + ThemeManager.FormatTemperature(false, hotspotTemperature, false, true, true));
                    }
                    if (memoryTemperature > 0)
                    {
                        others.Add(global::CaldeRia.Localization.Loc.GetStringColonSpace(global::CaldeRia.Localization.LocStr.ParamMemory) + ThemeManager.FormatTemperature(false, memoryTemperature, false, true, true));
                    }
                    gpuTemerature += "<br />" + string.Join("<br />", others);
                }
                return gpuTemerature;
            }
            return "<large>" + ThemeManager.FormatTemperature(false, GetGpuTemperature(), false, true) + "</large>";
        }

        /// <summary>
        /// The PCB temperature, with the per-sensor list added in &lt;small&gt; only when there are
        /// at least two entries.
        /// </summary>
        public string GetAsicTemperature()
        {
            string pcbTemp = ThemeManager.FormatTemperature(false, GetGpuTemperature(), false, true);
            if (this.m_DeviceStatus.PcbTemperatureList?.Count > 1)
            {
                // The cast is there because GetMultiTemperature takes a List<int>.
                pcbTemp += " <small>(" + GetMultiTemperature((List<int>)this.m_DeviceStatus.PcbTemperatureList, false) + ")</small>";
            }

            return pcbTemp;
        }

        /// <summary>
        /// Empty unless chip temperature is supported. It adds the per-chip list when there is more
        /// than one chip and an average line when that is supported; the leading true tells the
        /// formatter these are chip values.
        /// </summary>
        public string GetAsicChipTemperature()
        {
            string chipTemp = string.Empty;
            if (this.m_DeviceStatus.SupportsChipTemperature)
            {
                chipTemp = ThemeManager.FormatTemperature(true, this.m_DeviceStatus.ChipTemperature, false, true);
                if (this.m_DeviceStatus.ChipTemperatureList?.Count > 1)
                {
                    chipTemp += " <small>(" + GetMultiTemperature(this.m_DeviceStatus.ChipTemperatureList, true) + ")</small>";
                }

                if (this.m_DeviceStatus.SupportsChipAvgTemperature)
                {
                    chipTemp += "<br />" + global::CaldeRia.Localization.Loc.GetStringColonSpace(global::CaldeRia.Localization.LocStr.AvgCS) + ThemeManager.FormatTemperature(true, this.m_DeviceStatus.ChipAvgTemperature, false, true);
                }
            }

            return chipTemp;
        }

        /// <summary>
        /// The guard accepts a single entry, but GetMultiTemperature formats only lists of two or
        /// more, so one entry still yields an empty string.
        /// </summary>
        public string GetPicTemperature()
        {
            string picTemp = string.Empty;
            if (this.m_DeviceStatus.PicTemperatureList?.Count > 0)
            {
                picTemp += GetMultiTemperature(this.m_DeviceStatus.PicTemperatureList, false);
            }

            return picTemp;
        }

        /// <summary>
        /// Joins each value, as formatted by the theme manager, with spaces. Null or one-element
        /// lists give an empty string, while [60, 62, 65] gives three formatted values separated by
        /// spaces.
        /// </summary>
        private string GetMultiTemperature(List<int> temperatures, bool isChip)
        {
            string returnVal = string.Empty;
            if (temperatures?.Count > 1)
            {
                List<string> tempsFormatted = new List<string>();
                foreach (int temp in temperatures)
                {
                    tempsFormatted.Add(ThemeManager.FormatTemperature(isChip, temp, false, false, true));
                }
                returnVal = string.Join<string>(" ", tempsFormatted);
            }

            return returnVal;
        }

        /// <summary>
        /// Share counts are filled only when both progress and share stats are supported. Hardware
        /// errors need only progress support.
        /// </summary>
        public global::CaldeRia.Infrastructure.Cloud.WebModels.ProgressInfoModel GetProgress()
        {
            global::CaldeRia.Infrastructure.Cloud.WebModels.ProgressInfoModel progressModel = new global::CaldeRia.Infrastructure.Cloud.WebModels.ProgressInfoModel();

            string accepted = string.Empty;
            string rejected = string.Empty;
            string hardwareerrors = string.Empty;

            if (this.m_DeviceStatus.SupportProgress)
            {
                if (this.m_DeviceStatus.SupportShareStats)
                {
                    accepted = this.m_DeviceStatus.Accepted.ToString();
                    rejected = this.m_DeviceStatus.Rejected.ToString();

                    progressModel.AcceptedValue = this.m_DeviceStatus.Accepted;
                    progressModel.RejectedValue = this.m_DeviceStatus.Rejected;
                }

                hardwareerrors = this.m_DeviceStatus.HwErrors.ToString();

                progressModel.HwErrorsValue = this.m_DeviceStatus.HwErrors;
            }

            // Each line stays an empty string when its count is not supported.
            progressModel.Line1 = accepted;
            progressModel.Line2 = rejected;
            progressModel.Line3 = hardwareerrors;

            // Without share stats only the hardware-error line is shown, and its value may be
            // empty text after the label.
            if (this.m_DeviceStatus.SupportShareStats)
            {
                progressModel.CombinedDisplay = global::CaldeRia.Localization.LocStr.AcceptedCS + accepted + "<br />" + global::CaldeRia.Localization.LocStr.RejectedCS + rejected + "<br />" + global::CaldeRia.Localization.LocStr.HWErrorsCS + hardwareerrors;
            }
            else
            {
                progressModel.CombinedDisplay = global::CaldeRia.Localization.LocStr.HWErrorsCS + hardwareerrors;
            }

            return progressModel;
        }

        /// <summary>
        /// KHash5s and KHashAvg are multiplied by 1000 before formatting and before the efficiency
        /// calculation.
        /// </summary>
        public global::CaldeRia.Infrastructure.Cloud.WebModels.SpeedInfoModel GetSpeed()
        {
            global::CaldeRia.Infrastructure.Cloud.WebModels.SpeedInfoModel speedModel = new global::CaldeRia.Infrastructure.Cloud.WebModels.SpeedInfoModel();

            // HashrateValue is set, rounded to two decimals, only when the scaled rate is below
            // long.MaxValue; otherwise it keeps its default.
            if (this.m_DeviceStatus.KHash5s * 1000 < long.MaxValue)
                speedModel.HashrateValue = Math.Round(this.m_DeviceStatus.KHash5s * 1000, 2);

            speedModel.Hashrate = global::CaldeRia.Infrastructure.Components.NumberFormatHelper.FormatHashRate(this.m_DeviceStatus.KHash5s * 1000);
            speedModel.AvgHashrate = global::CaldeRia.Infrastructure.Components.NumberFormatHelper.FormatHashRate(this.m_DeviceStatus.KHashAvg * 1000);

            string secondaryHash = string.Empty;
            string secondaryHashAvg = string.Empty;

            // The secondary rates are appended after a space to the primary and average text.
            if (this.m_DeviceStatus.HasSecondaryHash)
            {
                secondaryHash = " " + global::CaldeRia.Infrastructure.Components.NumberFormatHelper.FormatHashRate(this.m_DeviceStatus.SecondaryKHash5s * 1000);
                secondaryHashAvg = " " + global::CaldeRia.Infrastructure.Components.NumberFormatHelper.FormatHashRate(this.m_DeviceStatus.SecondaryKHashAvg * 1000);
            }

            string avgHash = string.Empty;

            // The average line appears only when the miner's engine type allows it and the device
            // reports an average. LocStr.ParamAvg serves as the format string.
            if (global::CaldeRia.Infrastructure.Engines.Common.Engine.EngineFactory.CanShowAverageHash(this.m_Miner.EngineType) && this.m_DeviceStatus.HasAvgHash)
            {
                avgHash = string.Format(global::CaldeRia.Localization.LocStr.ParamAvg, speedModel.AvgHashrate + secondaryHashAvg) + "<br />";
            }

            string idealHash = string.Empty;
            // IdealHash is formatted as it is, without the ×1000 scaling applied to the other
            // rates.
            if (this.m_DeviceStatus.IdealHash.HasValue)
            {
                speedModel.IdealHashrateValue = this.m_DeviceStatus.IdealHash.Value;
                idealHash = global::CaldeRia.Localization.LocStr.IdealCS + global::CaldeRia.Infrastructure.Components.NumberFormatHelper.FormatHashRate(this.m_DeviceStatus.IdealHash.Value) + "<br />";
            }

            int powerUsage = this.m_Miner.GetEffectivePowerUsageInt(this.m_DeviceStatus);

            // Zero or negative power gives no power text and skips the efficiency line.
            string power = powerUsage > 0 ? global::CaldeRia.Infrastructure.Components.NumberFormatHelper.FormatPowerUsage(powerUsage) : string.Empty;
            if (powerUsage > 0)
            {
                if (Config != null && Config.AppearanceSettings?.DisplayPowerEfficiency == true)
                {
                    power += "<br />" + coinCalculator.GetPowerEfficiency(this.m_DeviceStatus.KHash5s * 1000, powerUsage);
                }
            }

            // Layout: the large primary rate plus any secondary rate, then the optional average,
            // ideal and power parts. The average and ideal parts each end in their own <br />.
            speedModel.CombinedDisplay = "<large>" + speedModel.Hashrate + "</large>" + secondaryHash + "<br />" + avgHash + idealHash + power;

            return speedModel;
        }


        /// <summary>
        /// Either takes this device's slice of the rig-wide FanRpmList or, when FansPerDevice is 0
        /// or less, takes every fan in FanList. m_StatsStatus must be non-null.
        /// </summary>
        private List<int> GetAsicFanList()
        {
            List<int> resultList = new List<int>();
            if (this.m_StatsStatus.FansPerDevice > 0 && m_DeviceStatus != null)
            {
                // The range is ID*n to ID*n+n-1. For example, ID 2 with 3 fans per device reads
                // indexes 6, 7 and 8, and indexes past the list's end are skipped.
                for (int i = m_DeviceStatus.ID * this.m_StatsStatus.FansPerDevice; i <= (m_DeviceStatus.ID * this.m_StatsStatus.FansPerDevice) + this.m_StatsStatus.FansPerDevice - 1; i++)
                {
                    if (this.m_StatsStatus.FanRpmList.Count > i)
                    {
                        resultList.Add(this.m_StatsStatus.FanRpmList[i]);
                    }
                }
            }
            else if (this.m_StatsStatus.FanList != null)
            {
                foreach (global::CaldeRia.Infrastructure.Contracts.Status.AsicFan af in this.m_StatsStatus.FanList)
                {
                    resultList.Add(af.Rpm);
                }
            }

            return resultList;
        }

        /// <summary>
        /// Builds text only when FanRpmList has entries. The values are joined by spaces and
        /// followed by an optional localized RPM label and &lt;br /&gt;.
        /// </summary>
        public string GetAsicFanRpm(bool includeRpmString = true)
        {
            string asicFan = string.Empty;

            if (this.m_StatsStatus?.FanRpmList?.Count > 0)
            {
                List<int> resultList = GetAsicFanList();

                asicFan = string.Join<int>(" ", resultList);

                if (includeRpmString)
                {
                    asicFan += " " + global::CaldeRia.Localization.Loc.GetString(global::CaldeRia.Localization.LocStr.ParamRpm) + "<br />";
                }
            }

            return asicFan;
        }

        /// <summary>
        /// Builds extra ASIC info: an optional fan line, then one of three branches. These are the
        /// device's Additional text with frequency and voltage, the device-level ASIC frequency
        /// alone, or for a single device the rig frequency and chain text.
        /// </summary>
        public string GetAdditional(bool isSingleDevice, bool includeAsicFanInfo)
        {
            string result = string.Empty;

            if (this.m_StatsStatus != null)
            {
                if (includeAsicFanInfo)
                {
                    string statusFanString = this.GetAsicFanRpm(true);

                    if (!string.IsNullOrEmpty(statusFanString))
                    {
                        result += global::CaldeRia.Localization.Loc.GetStringColonSpace(global::CaldeRia.Localization.LocStr.FanCS) + statusFanString;
                    }
                }

                if (this.m_DeviceStatus != null && !string.IsNullOrEmpty(this.m_DeviceStatus.Additional))
                {
                    string voltage = string.Empty;
                    // The voltage is rounded to two decimals with an mV suffix. It is shown only
                    // when positive and only as part of a frequency line.
                    if (this.m_DeviceStatus.Voltage > 0)
                    {
                        voltage = " (" + global::CaldeRia.Localization.Loc.GetStringColonSpace(global::CaldeRia.Localization.LocStr.ParamVoltage) + Math.Round(this.m_DeviceStatus.Voltage, 2) + "mV)";
                    }

                    // The device frequency takes precedence and the rig frequency from stats is
                    // the fallback. When both are 0 no frequency line is written, but Additional
                    // is still appended.
                    if (this.m_DeviceStatus.Frequency > 0)
                    {
                        result += global::CaldeRia.Localization.Loc.GetStringColonSpace(global::CaldeRia.Localization.LocStr.ParamFrequency) + Math.Round(this.m_DeviceStatus.Frequency, 2) + "MHz" + voltage + "<br />";
                    }
                    else if (this.m_StatsStatus.Frequency > 0)
                    {
                        result += global::CaldeRia.Localization.Loc.GetStringColonSpace(global::CaldeRia.Localization.LocStr.ParamFrequency) + this.m_StatsStatus.Frequency + "MHz" + voltage + "<br />";
                    }
                    result += this.m_DeviceStatus.Additional;
                }
                else if (this.m_DeviceStatus != null && this.m_DeviceStatus.HasAsicFrequency)
                {
                    if (this.m_DeviceStatus.HasAsicFrequency)
                    {
                        result += global::CaldeRia.Localization.Loc.GetStringColonSpace(global::CaldeRia.Localization.LocStr.ParamFrequency) + Math.Round(this.m_DeviceStatus.Frequency, 2) + "MHz ";
                    }
                }
                else if (isSingleDevice)
                {
                    // Reached only when the device has no Additional text and no ASIC frequency
                    // flag.
                    if (this.m_StatsStatus.Frequency > 0)
                    {
                        result += global::CaldeRia.Localization.Loc.GetStringColonSpace(global::CaldeRia.Localization.LocStr.ParamFrequency) + this.m_StatsStatus.Frequency + "MHz ";
                    }

                    // A non-empty ChainAcs1 selects both chain lines; otherwise the device's
                    // Additional text is appended.
                    if (!string.IsNullOrEmpty(this.m_StatsStatus.ChainAcs1))
                    {
                        result += this.m_StatsStatus.ChainAcs1 + "<br />" + this.m_StatsStatus.ChainAcs2;
                    }
                    else
                    {
                        result += this.m_DeviceStatus.Additional;
                    }
                }
            }

            return result;
        }
    }
}
