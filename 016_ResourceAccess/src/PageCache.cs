/*
 * Holds the state of one GPU and translates between device read and apply calls and the AbGpu and
 * GpuSet parameter objects. ApplyClockingSettings, run from the constructor after the architecture
 * is stored, picks a ClockControlMode from the hwmon index, the architecture and the name, and
 * fills the value ranges to match. GetAbGpu and SetState dispatch on that mode: PowerSave goes to
 * GpuClockTuner keyed by VendorDeviceId, Supported goes to the OverclockController this instance
 * creates, and Reset goes to GpuClockTuner keyed by device index with the stored state counts and
 * hwmon index. Reset() acts only in PowerSave mode.
 */
using CaldeRia.Infrastructure.Contracts.Clocking;
using CaldeRia.ResourceAccess;
using CaldeRia.ResourceAccess.Gpu.Shared.Entities;
using CaldeRia.ResourceAccess.SystemMonitor.Linux;
using CaldeRia.ResourceAccess.SystemMonitor.Linux.AMD;
using System;
using System.Text;

using GARVARO.Infrastructure;

internal sealed partial class PageCache : ISimlpeGpu
{
  private readonly string m_name;

  private int m_globalDeviceId;

  private int m_vendorDeviceId;

  private int m_maxCoreClockState;

  private readonly int m_deviceIndex;

  private int m_hwmonIndex;

  private ApplyMode m_architecture;

  private GpuValueRange m_clockRange;

  private GpuValueRange m_memoryRange;

  private readonly GpuValueRange m_powerRange = new GpuValueRange(0, 0, 0, 1);

  /// <summary>
  /// Starts non-null; in Supported mode GetAbGpu replaces it with the limits read from the device,
  /// and a Vega56 match never touches it.
  /// </summary>
  private GpuValueRange m_socRange = new GpuValueRange(0, 0, 0, 1);

  /// <summary>
  /// Readonly and assigned here, so the FanRange null check in GetAbGpu always passes.
  /// </summary>
  private readonly GpuFanRange m_fanRange = new GpuFanRange(0, 100, 40);

  private GpuValueRange m_voltageRange;

  /// <summary>
  /// Non-null only after a Vega or Vega64 match; GetAbGpu uses it to bound the memory voltage
  /// parameter.
  /// </summary>
  private GpuValueRange m_powerLimitRange;

  /// <summary>
  /// Non-null only after a Vega or Vega64 match; bounds the SoC voltage parameter in GetAbGpu.
  /// </summary>
  private GpuValueRange m_overdriveCoreRange;

  /// <summary>
  /// Non-null only after a Vega or Vega64 match; bounds the minimum voltage parameter in GetAbGpu.
  /// </summary>
  private GpuValueRange m_overdriveMemoryRange;

  /// <summary>
  /// Non-null only after a Vega or Vega64 match; bounds the maximum voltage parameter in GetAbGpu.
  /// </summary>
  private GpuValueRange m_overdriveVoltageRange;

  private string m_subvendorName;

  private int m_pciBusId;

  private int m_maxMemoryClockState;

  private int m_maxVoltageState;

  private int m_highestVoltage;

  private readonly GpuClockTuner m_clockTuner;

  private readonly OverclockController m_overclockController;

  /// <summary>
  /// Assigned only in ApplyClockingSettings, and every branch there sets it; it decides which
  /// backend GetAbGpu, SetState and Reset use.
  /// </summary>
  private ClockControlMode m_clockControlMode;

  /// <summary>
  /// The architecture and device index must be stored before ApplyClockingSettings runs, because it
  /// tests the architecture and logs the index; a fresh AmdClockingSettings is applied so every
  /// instance has a mode and ranges from the start.
  /// </summary>
  public PageCache(GpuClockTuner clockTuner, string name, int globalDeviceId, int deviceIndex, int pciBusId = 0, string subvendor = null, ApplyMode architecture = ApplyMode.Unknown)
  {
    m_clockTuner = clockTuner;
    m_overclockController = new OverclockController();
    m_name = name;
    SetGlobalDeviceId(globalDeviceId);
    m_deviceIndex = deviceIndex;
    SetPciBusId(pciBusId);
    SetSubvendorName(subvendor);
    SetArchitecture(architecture);
    ApplyClockingSettings(new AmdClockingSettings(), name);
  }

  public string Name { get { return m_name; } }

  public int GlobalDeviceId { get { return m_globalDeviceId; } }

  public void SetGlobalDeviceId(int gid)
  {
    m_globalDeviceId = gid;
  }

  public int VendorDeviceId { get { return m_vendorDeviceId; } }

  public void SetVendorDeviceId(int id)
  {
    m_vendorDeviceId = id;
  }

  public int GetMaxCoreClockState() { return m_maxCoreClockState; }

  public void SetMaxCoreClockState(int state)
  {
    m_maxCoreClockState = state;
  }

  public int GetDeviceIndex() { return m_deviceIndex; }

  public int GetHwmonIndex() { return m_hwmonIndex; }

  private void SetHwmonIndex(int index)
  {
    m_hwmonIndex = index;
  }

  public ApplyMode GetArchitecture() { return m_architecture; }

  private void SetArchitecture(ApplyMode architecture)
  {
    m_architecture = architecture;
  }

  public GpuValueRange ClockRange { get { return m_clockRange; } }

  private void SetClockRange(GpuValueRange clockRange) { m_clockRange = clockRange; }

  public GpuValueRange MemoryRange { get { return m_memoryRange; } }

  private void SetMemoryRange(GpuValueRange memoryRange) { m_memoryRange = memoryRange; }

  public GpuValueRange PowerRange { get { return m_powerRange; } }

  public GpuValueRange GetSocRange()
  {
    return m_socRange;
  }

  public void SetSocRange(GpuValueRange socRange)
  {
    m_socRange = socRange;
  }

  public GpuValueRange VoltageRange { get { return m_voltageRange; } }

  private void SetVoltageRange(GpuValueRange voltageRange) { m_voltageRange = voltageRange; }

  public GpuValueRange GetPowerLimitRange()
  {
    return m_powerLimitRange;
  }

  private void SetPowerLimitRange(GpuValueRange powerLimitRange){ m_powerLimitRange = powerLimitRange; }

  public GpuFanRange FanRange { get { return m_fanRange; } }

  public GpuValueRange GetOverdriveCoreRange()
  {
    return m_overdriveCoreRange;
  }

  private void SetOverdriveCoreRange(GpuValueRange overdriveCoreRange)
  {
    m_overdriveCoreRange = overdriveCoreRange;
  }

  public GpuValueRange GetOverdriveMemoryRange()
  {
    return m_overdriveMemoryRange;
  }

  private void SetOverdriveMemoryRange(GpuValueRange overdriveMemoryRange)
  {
    m_overdriveMemoryRange = overdriveMemoryRange;
  }

  public GpuValueRange GetOverdriveVoltageRange()
  {
    return m_overdriveVoltageRange;
  }

  private void SetOverdriveVoltageRange(GpuValueRange overdriveVoltageRange)
  {
    m_overdriveVoltageRange = overdriveVoltageRange;
  }

  public string SubvendorName { get { return m_subvendorName; } }

  public void SetSubvendorName(string subName) { m_subvendorName = subName; }

  public int PciBusId { get { return m_pciBusId; } }

  public void SetPciBusId(int id) { m_pciBusId = id; }

  public int GetMaxMemoryClockState() { return m_maxMemoryClockState; }

  public void SetMaxMemoryClockState(int state) { m_maxMemoryClockState = state; }

  public int GetMaxVoltageState() { return m_maxVoltageState; }

  public void SetMaxVoltageState(int state) { m_maxVoltageState = state; }

  public int GetHighestVoltage() { return m_highestVoltage; }

  public void SetHighestVoltage(int voltage) { m_highestVoltage = voltage; }

  /// <summary>
  /// Can be called again after construction. Each branch overwrites only the ranges it names, so
  /// the others keep their previous values: re-applying with hwmon index 0 after a Vega match keeps
  /// the overdrive, power-limit and SoC ranges.
  /// </summary>
  public void ApplyClockingSettings(AmdClockingSettings amdClockingSettings, string name)
  {
    SetMaxCoreClockState(amdClockingSettings.MaxCoreClockState);
    SetMaxMemoryClockState(amdClockingSettings.MaxMemoryClockState);
    SetMaxVoltageState(amdClockingSettings.MaxVoltageState);
    SetHwmonIndex(amdClockingSettings.HwmonIdx);

    SetHighestVoltage(amdClockingSettings.HighestVoltage);

    // A negative hwmon index leads to Supported or PowerSave mode; zero or above always selects
    // Reset mode.
    if (GetHwmonIndex() < 0)
    {
      // Besides the four Vega architecture values, a name containing both fetched substrings also
      // matches, which lets an Unknown architecture reach Supported mode; a null name fails both
      // tests.
      if (GetArchitecture() == ApplyMode.Vega ||
          GetArchitecture() == ApplyMode.Vega64 ||
          GetArchitecture() == ApplyMode.Vega56 ||
          GetArchitecture() == ApplyMode.VegaLC ||
          (name?.Contains(StringTable.GetString(-1041900682)) == true && name?.Contains(StringTable.GetString(-1041900695)) == true))
      {
        SetClockRange(new GpuValueRange(700, 2900, 0, 1)); // Core
        SetVoltageRange(new GpuValueRange(600, 1250, 0, 1));
        // Vega56 skips these setters, so on a fresh instance its memory range stays null and its
        // SoC range keeps the initial value.
        if (GetArchitecture() != ApplyMode.Vega56)
        {
          SetMemoryRange(new GpuValueRange(625, 1350, 0, 1)); // Memory
          SetSocRange(new GpuValueRange(0, 300, 0, 1));
        }
        m_clockControlMode = ClockControlMode.Supported;
        // Only Vega and Vega64 get the extra ranges; other matches set them to null, which hides
        // the memory, SoC, minimum and maximum voltage parameters in GetAbGpu.
        if (GetArchitecture() == ApplyMode.Vega || GetArchitecture() == ApplyMode.Vega64)
        {
          SetPowerLimitRange(new GpuValueRange(1000, 1350, 1350, 1));
          SetOverdriveCoreRange(new GpuValueRange(1000, 1350, 1200, 1));
          SetOverdriveMemoryRange(new GpuValueRange(700, 2900, 1250, 1));
          SetOverdriveVoltageRange(new GpuValueRange(600, 1350, 750, 1));
        }
        else
        {
          SetPowerLimitRange(null);
          SetOverdriveCoreRange(null);
          SetOverdriveMemoryRange(null);
          SetOverdriveVoltageRange(null);
        }
        Logger.LogMessage(string.Format(StringTable.GetString(-1041900702), GetDeviceIndex(), name));
      }
      else
      {
        // Reset() reads the ClockRange and MemoryRange defaults in this mode, so both are set
        // here.
        SetClockRange(new GpuValueRange(0, 20, 0, 1));
        SetMemoryRange(new GpuValueRange(0, 20, 0, 1));
        SetVoltageRange(new GpuValueRange(0, 0, 0, 1));
        m_clockControlMode = ClockControlMode.PowerSave;
        Logger.LogMessage(string.Format(StringTable.GetString(-1041900638), GetDeviceIndex(), name, StringTable.GetString(-1041904557)));
      }
    }
    else
    {
      SetClockRange(new GpuValueRange(300, 2250, 0, 1)); // Core
      SetMemoryRange(new GpuValueRange(300, 2500, 0, 1)); // Memory
      SetVoltageRange(new GpuValueRange(700, 1300, 0, 1));
      m_clockControlMode = ClockControlMode.Reset;
      Logger.LogMessage(string.Format(StringTable.GetString(-1041900566), GetDeviceIndex(), StringTable.GetString(-1041904130)));
    }
  }

  public AbGpu GetAbGpu()
  {
    // SupportReset is true only in PowerSave, the one mode in which Reset() does any work.
    var gpu = new AbGpu { Name = Name, ID = GlobalDeviceId, SupportReset = m_clockControlMode == ClockControlMode.PowerSave,
      PciBusId = PciBusId, SubvendorName = SubvendorName };

    int coreClock, memClock, voltage, fanSpeed, memVolt, socVolt, minVolt, maxVolt, socClock;
    coreClock = memClock = voltage = fanSpeed = memVolt = socVolt = minVolt = maxVolt = socClock = 0;
    // The numbers start at 0 and auto starts true; memVolt, socVolt, minVolt and maxVolt are
    // written only in Supported mode, so elsewhere they stay 0 and their parameters are skipped
    // below.
    bool auto = true;
    bool retrieved;

    if (m_clockControlMode == ClockControlMode.PowerSave)
    {
      retrieved = m_clockTuner.TryReadProfile(VendorDeviceId, ref coreClock,
        ref memClock, ref fanSpeed, ref auto);
    }
    else if (m_clockControlMode == ClockControlMode.Supported)
    {
      // The fan read's result is not checked; only the clock read decides retrieved.
      m_overclockController.ReadFanPercent(GetDeviceIndex(), out fanSpeed, out auto);
      retrieved = m_overclockController.TryReadClocks(GetDeviceIndex(), GetArchitecture(), ref coreClock,
        ref memClock, ref voltage, out memVolt, out socVolt, out minVolt, out maxVolt);
      int minSoc = 0, maxSoc = 0;
      // The non-short-circuit & makes TryReadLimits run even after a failed clock read, but the
      // SoC range is replaced only when both reads succeed.
      if (m_overclockController.TryReadLimits(GetDeviceIndex(), ref socClock, ref minSoc, ref maxSoc) & retrieved)
      {
        SetSocRange(new GpuValueRange(minSoc, maxSoc, 0, 1));
      }
    }
    else
    {
      retrieved = m_clockTuner.TryLoadSettings(GetDeviceIndex(), GetMaxCoreClockState(), ref coreClock,
        GetMaxMemoryClockState(), ref memClock, ref voltage, GetHwmonIndex(), ref fanSpeed, ref auto);
    }

    // A failed read in the selected mode returns null rather than a partly filled AbGpu.
    if (!retrieved)
    {
      return null;
    }

    // PowerSave reports clocks as AmdCoreClock and AmdMemClock in the units read. The other modes
    // multiply clocks and their ranges by 1000, so a reading of 1500 becomes 1500000, and SetState
    // divides by 1000 to undo it.
    if (m_clockControlMode == ClockControlMode.PowerSave)
    {
      if (ClockRange != null)
      {
        var coreClockAbParameter = new AbParameter(AbSettingsType.AmdCoreClock, coreClock,
          ClockRange.DefaultValue, ClockRange.Min, ClockRange.Max);
        // Only parameters whose IsConfigurable is true are added, here and for every parameter
        // below.
        if (coreClockAbParameter.IsConfigurable)
        {
          gpu.ParameterList.Add(coreClockAbParameter);
        }
      }
      if (MemoryRange != null)
      {
        var memoryClockAbParameter = new AbParameter(AbSettingsType.AmdMemClock, memClock,
          MemoryRange.DefaultValue, MemoryRange.Min, MemoryRange.Max);
        if (memoryClockAbParameter.IsConfigurable)
        {
          gpu.ParameterList.Add(memoryClockAbParameter);
        }
      }
    }
    else if (m_clockControlMode == ClockControlMode.Supported)
    {
      if (ClockRange != null)
      {
        var coreClockAbParameter = new AbParameter(AbSettingsType.Core, coreClock * 1000,
          ClockRange.DefaultValue * 1000, ClockRange.Min * 1000, ClockRange.Max * 1000);
        if (coreClockAbParameter.IsConfigurable)
        {
          gpu.ParameterList.Add(coreClockAbParameter);
        }
      }
      if(MemoryRange != null)
      {
        var memoryClockAbParameter = new AbParameter(AbSettingsType.Mem, memClock * 1000,
          MemoryRange.DefaultValue * 1000, MemoryRange.Min * 1000, MemoryRange.Max * 1000);
        if (memoryClockAbParameter.IsConfigurable)
        {
          gpu.ParameterList.Add(memoryClockAbParameter);
        }
      }
      if (GetSocRange() != null)
      {
        // The SoC clock and its range are passed without the 1000 scaling used for core and memory
        // clocks.
        var socClockAbParameter = new AbParameter(AbSettingsType.SocClock, socClock,
          GetSocRange().DefaultValue, GetSocRange().Min, GetSocRange().Max);
        if (socClockAbParameter.IsConfigurable)
        {
          gpu.ParameterList.Add(socClockAbParameter);
        }
      }
    }
    else
    {
      if (ClockRange != null)
      {
        var coreClockAbParameter = new AbParameter(AbSettingsType.Core, coreClock * 1000,
          ClockRange.DefaultValue * 1000, ClockRange.Min * 1000, ClockRange.Max * 1000);
        if (coreClockAbParameter.IsConfigurable)
        {
          gpu.ParameterList.Add(coreClockAbParameter);
        }
      }
      if (MemoryRange != null)
      {
        var memoryClockAbParameter = new AbParameter(AbSettingsType.Mem, memClock * 1000,
          MemoryRange.DefaultValue * 1000, MemoryRange.Min * 1000, MemoryRange.Max * 1000);
        if (memoryClockAbParameter.IsConfigurable)
        {
          gpu.ParameterList.Add(memoryClockAbParameter);
        }
      }
    }

    if (VoltageRange != null)
    {
      // Readings above 5000 are replaced by the HighestVoltage from the last applied settings;
      // 4999 passes through unchanged.
      if (voltage > 5000)
      {
        voltage = GetHighestVoltage();
      }
      var voltageAbParameter = new AbParameter(AbSettingsType.Voltage, voltage,
        VoltageRange.DefaultValue, VoltageRange.Min, VoltageRange.Max);
      if (voltageAbParameter.IsConfigurable)
      {
        gpu.ParameterList.Add(voltageAbParameter);
      }
    }
    // Memory voltage is bounded by the power-limit range and appears only when positive; a reading
    // above 5000 is replaced by that range's Max.
    if (GetPowerLimitRange() != null && memVolt > 0)
    {
      if (memVolt > 5000)
      {
        memVolt = GetPowerLimitRange().Max;
      }
      var memoryVoltageAbParameter = new AbParameter(AbSettingsType.MemVoltage, memVolt,
        GetPowerLimitRange().DefaultValue, GetPowerLimitRange().Min, GetPowerLimitRange().Max);
      if (memoryVoltageAbParameter.IsConfigurable)
      {
        gpu.ParameterList.Add(memoryVoltageAbParameter);
      }
    }
    // Each remaining voltage appears only when positive and its range is non-null: SoC voltage
    // uses the overdrive core range, minimum voltage the overdrive memory range, and maximum
    // voltage the overdrive voltage range.
    if (GetOverdriveCoreRange() != null && socVolt > 0)
    {
      var socVoltageAbParameter = new AbParameter(AbSettingsType.SocVoltage, socVolt,
        GetOverdriveCoreRange().DefaultValue, GetOverdriveCoreRange().Min, GetOverdriveCoreRange().Max);
      if (socVoltageAbParameter.IsConfigurable)
      {
        gpu.ParameterList.Add(socVoltageAbParameter);
      }
    }
    if (GetOverdriveMemoryRange() != null && minVolt > 0)
    {
      var voltageMinAbParameter = new AbParameter(AbSettingsType.MinVoltage, minVolt,
        GetOverdriveMemoryRange().DefaultValue, GetOverdriveMemoryRange().Min, GetOverdriveMemoryRange().Max);
      if (voltageMinAbParameter.IsConfigurable)
      {
        gpu.ParameterList.Add(voltageMinAbParameter);
      }
    }
    if (GetOverdriveVoltageRange() != null && maxVolt > 0)
    {
      var voltageMaxAbParameter = new AbParameter(AbSettingsType.MaxVoltage, maxVolt,
        GetOverdriveVoltageRange().DefaultValue, GetOverdriveVoltageRange().Min, GetOverdriveVoltageRange().Max);
      if (voltageMaxAbParameter.IsConfigurable)
      {
        gpu.ParameterList.Add(voltageMaxAbParameter);
      }
    }
    if (FanRange != null)
    {
      // A negative fan reading is shown as 0; AutoValue carries the auto flag, which keeps its
      // initial true unless the backend writes it.
      var fanAbParameter = new AbParameter(AbSettingsType.FanSpeed, fanSpeed > 0 ? fanSpeed : 0, FanRange.DefaultValue,
        FanRange.Min, FanRange.Max)
      {
        AutoValue = auto,
        AutoDefaultValue = true
      };
      if (fanAbParameter.IsConfigurable)
      {
        gpu.ParameterList.Add(fanAbParameter);
      }
    }

    return gpu;
  }

  public bool SetState(GpuSet gpuSet)
  {
    try
    {
      // Stays null when no fan data is given; an auto request becomes -1, otherwise the requested
      // speed is converted with Convert.ToInt32.
      int? fanSpeed = null;
      if (gpuSet.Fan != null)
      {
        fanSpeed = gpuSet.Fan.Auto ? -1 : Convert.ToInt32(gpuSet.Fan.FanSpeed);
      }

      if (m_clockControlMode == ClockControlMode.PowerSave)
      {
        return m_clockTuner.SaveClockSettings(VendorDeviceId, gpuSet.CoreClock?.Value,
          gpuSet.MemoryClock?.Value, fanSpeed);
      }

      if (m_clockControlMode == ClockControlMode.Supported)
      {
        // Clocks go back to the units read by integer division, so 1500999 becomes 1500; a missing
        // value stays null through ?. and the lifted division.
        return m_overclockController.ApplySettings(GetDeviceIndex(), GetArchitecture(), gpuSet.CoreClock?.Value / 1000,
          gpuSet.MemoryClock?.Value / 1000, gpuSet.Voltage?.Value, gpuSet.PowerLimitWatt?.Value, gpuSet.MemoryVoltage?.Value,
          gpuSet.SocVoltage?.Value, gpuSet.SocClock?.Value, gpuSet.MinVoltage?.Value, fanSpeed);
      }

      // Any mode other than the two above passes the stored state counts and hwmon index along
      // with the scaled-down values.
      return m_clockTuner.ApplySettings(GetDeviceIndex(), GetMaxCoreClockState(), gpuSet.CoreClock?.Value / 1000,
        GetMaxMemoryClockState(), gpuSet.MemoryClock?.Value / 1000, gpuSet.Voltage?.Value, GetHwmonIndex(), fanSpeed, GetArchitecture());
    }
    catch (Exception e)
    {
      // An exception from any backend is logged with both device ids and reported as false.
      Logger.LogException(e, true, string.Format(StringTable.GetString(-1041901514), GlobalDeviceId, VendorDeviceId), false, true);
    }
    return false;
  }

  public bool Reset()
  {
    try
    {
      // Only PowerSave mode restores anything, saving both range defaults with fan -1; in other
      // modes Reset returns false without calling a backend.
      if (m_clockControlMode == ClockControlMode.PowerSave)
      {
        Logger.LogMessage(string.Format(StringTable.GetString(-1041901557), GlobalDeviceId, VendorDeviceId));
        return m_clockTuner.SaveClockSettings(VendorDeviceId, ClockRange.DefaultValue,
          MemoryRange.DefaultValue, -1);
      }
    }
    catch (Exception e)
    {
      // An exception from SaveClockSettings is logged with both device ids and reported as false.
      Logger.LogException(e, true, string.Format(StringTable.GetString(-1041901462), GlobalDeviceId, VendorDeviceId), false, true);
    }
    return false;
  }
}
