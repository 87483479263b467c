/*
 * Collects Linux hardware readings for the CPU, GPUs, drives, memory and load average by running
 * command-line tools and reading procfs and sysfs text, then parsing the text into status objects.
 * Each public query catches its own exceptions and returns whatever it has built, an empty list,
 * or null, so callers get partial data instead of errors. GetGpu first reports AMD cards from a
 * device list that is queried once per instance and cached. If that yields nothing, it falls back
 * to rocm-smi output, then enriches the AMD entries and appends nvidia-smi rows whose global ids
 * are numbered after the AMD ones. The last non-empty GPU list is kept in a static field, so
 * GetLastGpuStatusByGlobalId can find a card without polling again.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using CaldeRia.Infrastructure.Contracts.GPU;
using CaldeRia.Infrastructure.Contracts.Status.System;
using CaldeRia.ResourceAccess.Gpu.Shared;
using CaldeRia.ResourceAccess.SystemMonitor.Linux.nvidia;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;

namespace CaldeRia.ResourceAccess.SystemMonitor.Linux
{
  /// <summary>
  /// An instance holds the AMD device cache, the name map and the error counters, so reusing one
  /// instance keeps them between polls.
  /// </summary>
  public class HardwareMonitor
  {
    /// <summary>
    /// The GPU and drive queries share this counter. Each caught failure increments it, and
    /// warnings are logged only while it is below 5, so one instance logs at most five of them.
    /// </summary>
    private int _errorCount;
    /// <summary>
    /// Static, so all instances share it. GetGpu replaces it only with a non-empty list, which
    /// means an empty poll leaves the earlier cards in place.
    /// </summary>
    private static List<GpuStatus> ? _prevResult;
    /// <summary>
    /// Null until GetGpu first queries the devices. After an exception it becomes an empty list, so
    /// the query is not retried. A null result leaves it null, and the query runs again on the next
    /// call.
    /// </summary>
    private List<AmdGpuInfoReader.GpuDeviceInfo> ? _amdData;
    /// <summary>
    /// Counts rocm-smi calls that printed nothing. Once it reaches 10, this instance stops trying
    /// the rocm-smi fallback.
    /// </summary>
    private int _amdReadingError;
    private readonly AmdGpuInfoReader _amdHelper = new AmdGpuInfoReader(new ProcessHelper(), new DirectoryHelper(), new FileHelper());
    private readonly OverclockController _overclockController = new OverclockController();
    /// <summary>
    /// Maps each AMD device id to the label from CodeTable.Find. It is filled when the device list
    /// is cached and is later used to name the cards.
    /// </summary>
    private readonly ConcurrentDictionary<int, string> _amdNames = new ConcurrentDictionary<int, string>();

    public HardwareMonitor()
    {
    }

    /// <summary>
    /// Builds at most one CpuStatus for the whole machine. It is returned only when at least one
    /// temperature was read, so without readable sensors the list is empty even if lscpu succeeded.
    /// </summary>
    public List<CpuStatus> GetCpu()
    {
      List<CpuStatus> cpuStatusList = new List<CpuStatus>();
      CpuStatus cpuStatus = new CpuStatus();
      try
      {
        string consoleOutput = ProcessHelper.GetConsoleOutput("lscpu", null, null);
        if (!string.IsNullOrEmpty(consoleOutput))
        {
          cpuStatus.Name = this.GetText(consoleOutput, "Model name:", "\n");
          int result1;
          if (int.TryParse(this.GetText(consoleOutput, "Core(s) per socket:", "\n"), out result1))
            cpuStatus.CoreCount = result1;
          int result2;
          if (int.TryParse(this.GetText(consoleOutput, "Thread(s) per core:", "\n"), out result2))
            cpuStatus.ThreadPerCore = result2;
          double num;
          // The clock is rounded to whole MHz and stored as a single reading, e.g. 2394.454
          // becomes 2394.
          if (StringHelper.GetDoubleInput(this.GetText(consoleOutput, "CPU MHz:", "\n"), out num))
            cpuStatus.CoreClockList.Add(new SensorValues(Math.Round(num)));
        }
        // Each thermal zone prints one value per line in millidegrees Celsius.
        string str = ProcessHelper.GetConsoleOutput("cat", CommandBuilder.SysRoot + "/sys/class/thermal/thermal_zone*/temp", null);
        if (!string.IsNullOrEmpty(str))
        {
          char[] separator = new char[2]{ '\r', '\n' };
          foreach (string s in str.Split(separator, StringSplitOptions.RemoveEmptyEntries))
          {
            int result3;
            // Every line that parses adds a reading, truncated by integer division, e.g. 45678
            // becomes 45.
            if (int.TryParse(s.Trim(), out result3))
              cpuStatus.CoreTempList.Add(new SensorValues((double) (result3 / 1000)));
          }
        }
        // Fallback to the hwmon sensors when no thermal zone gave a value. Only the first
        // temp*_input line is used.
        if (cpuStatus.CoreTempList?.Count == 0)
        {
          int result1 = 0;
          int result2 = 0;
          string consoleOutput1 = ProcessHelper.GetConsoleOutput("cat", CommandBuilder.SysRoot + "/sys/class/hwmon/hwmon*/temp*_input", null);
          int.TryParse(consoleOutput1?.Split(new char[2]{ '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).FirstOrDefault()?.Trim(), out result1);
          string consoleOutput2 = ProcessHelper.GetConsoleOutput("cat", CommandBuilder.SysRoot + "/sys/class/hwmon/hwmon*/temp*_max", null);
          int.TryParse(consoleOutput2?.Trim(), out result2);
          // The first input reading is used; the max reading is a threshold, not a temperature.
          int result3 = result1;
          if (result3 > 0)
            cpuStatus.CoreTempList.Add(new SensorValues((double) (result3 / 1000)));
        }
        if (cpuStatus.CoreTempList.Count > 0)
          cpuStatusList.Add(cpuStatus);
      }
      catch (Exception ex)
      {
      }
      return cpuStatusList;
    }

    /// <summary>
    /// Returns the trimmed text between the first searchFor and the next endOfText, e.g. "Model
    /// name:   X1\nFlags" gives "X1". The remainder is trimmed before endOfText is searched for, so
    /// a value on the last line with only a trailing newline gives an empty string, as does a
    /// missing marker.
    /// </summary>
    private string GetText(string rawContent, string searchFor, string endOfText)
    {
      int num = rawContent.IndexOf(searchFor);
      if (num >= 0)
      {
        rawContent = rawContent.Substring(num + searchFor.Length).Trim();
        int length = rawContent.IndexOf(endOfText);
        if (length > 0)
          return rawContent.Substring(0, length).Trim();
      }
      return string.Empty;
    }

    /// <summary>
    /// A power factor above 1.0 scales the power readings of that vendor's cards. A factor of 1.0
    /// or less leaves them as read.
    /// </summary>
    public List<GpuStatus> GetGpu(double amdPowerFactor, double nvidiaPowerFactor)
    {
      List<GpuStatus> gpuStatusList = new List<GpuStatus>();
      string ? str1 = null;
      try
      {
        if (this._amdData == null)
        {
          try
          {
            this._amdData = this._amdHelper.QueryGpus(0);
            if (this._amdData != null)
            {
              foreach (AmdGpuInfoReader.GpuDeviceInfo device in this._amdData)
              {
                // Each cached device gets its label once, keyed by device id. TryAdd keeps the
                // first label if an id repeats.
                DeviceSettings deviceSettings = CodeTable.Find(device.GetPciId(), device.GetMemoryMb(), device.GetUtilizationPercent());
                this._amdNames.TryAdd(device.GetDeviceId(), deviceSettings.GetLabel());
              }
            }
          }
          catch (Exception ex)
          {
            this._amdData = new List<AmdGpuInfoReader.GpuDeviceInfo>();
          }
        }
        if (gpuStatusList.Count == 0)
        {
          List<AmdGpuInfoReader.GpuDeviceInfo> amdData = this._amdData;
          // Cards are built from the cache in list order. VendorDeviceId is the list position, so
          // ids run 0, 1, 2, and GlobalDeviceId equals it.
          if ((amdData != null ? (amdData.Count > 0 ? 1 : 0) : 0) != 0)
          {
            foreach (AmdGpuInfoReader.GpuDeviceInfo device in this._amdData)
            {
              GpuStatus gpuStatus = new GpuStatus();
              gpuStatus.GpuVendor = GpuVendor.AMD;
              gpuStatus.VendorDeviceId = gpuStatusList.Count;
              gpuStatus.GlobalDeviceId = gpuStatus.VendorDeviceId;
              gpuStatus.PciBusId = device.GetDeviceId();
              int result1 = 0;
              int result2 = 0;
              int result3 = 0;
              int result4 = 0;
              int result5 = 0;
              // The five ref values start at 0, so any reading the call does not fill is reported
              // as 0. Voltage is divided by 1000, e.g. 850 becomes 0.85.
              this._amdHelper.TryReadGpuStats(device.GetIndex(), ref result1, ref result2, ref result3, ref result4, ref result5);
              gpuStatus.CoreClock = new SensorValues((double) result1);
              gpuStatus.MemoryClock = new SensorValues((double) result2);
              gpuStatus.Voltage = new SensorValues(result3 / 1000.0);
              gpuStatus.Power = new SensorValues((double) result4);
              gpuStatus.Load = new SensorValues((double) result5);
              // If these two reads fail, only those fields stay unset. The card is still added.
              try
              {
                gpuStatus.Temperature = new SensorValues((double) this._amdHelper.ReadBoostClockMhz(device.GetIndex()));
                gpuStatus.FanPercent = new SensorValues((double) this._amdHelper.ReadUsagePercent(device.GetIndex()));
              }
              catch (Exception ex)
              {
              }
              gpuStatusList.Add(gpuStatus);
            }
          }
        }
        // The rocm-smi fallback runs only when the cache produced no cards and fewer than 10 empty
        // outputs have been seen.
        if (gpuStatusList.Count == 0 && this._amdReadingError < 10)
        {
          try
          {
            str1 = ProcessHelper.GetConsoleOutput("rocm-smi", "--showuniqueid --showproductname --showbus --showtemp --showfan --csv");
            if (!string.IsNullOrEmpty(str1))
            {
              string separator = "card#\r\n";
              string[] strArray = str1.Split(new string[1]{ separator }, StringSplitOptions.RemoveEmptyEntries);
              for (int index = 0; index < strArray.Length; ++index)
              {
                string str2 = strArray[index];
                GpuStatus gpuStatus = new GpuStatus();
                gpuStatus.GpuVendor = GpuVendor.AMD;
                // Each field is cut from the card's CSV block with GetText. A Convert.ToInt32
                // failure jumps to the catch, which drops this card and all later ones but keeps
                // those already added.
                gpuStatus.VendorDeviceId = Convert.ToInt32(this.GetText(str2, "0x", "\""));
                gpuStatus.GlobalDeviceId = gpuStatus.VendorDeviceId;
                gpuStatus.PciBusId = Convert.ToInt32(this.GetText(str2, "card#", "\""));
                gpuStatus.Name = this.GetText(str2, "\"", ",");
                gpuStatus.CoreClock = new SensorValues((double) Convert.ToInt32(this.GetText(str2, "Sclk level:", " Mhz")));
                gpuStatus.MemoryClock = new SensorValues((double) Convert.ToInt32(this.GetText(str2, "Mclk level:", " Mhz")));
                gpuStatus.Load = new SensorValues((double) Convert.ToInt32(this.GetText(str2, "MHz,", "%")));
                gpuStatus.Temperature = new SensorValues((double) StringHelper.SafeToIntOnlyDigits(this.GetText(str2, "\"", "."), 0, false));
                gpuStatus.FanPercent = new SensorValues(Math.Round(StringHelper.GetDoubleInput(this.GetText(str2, ",", "%"))));
                gpuStatus.Voltage = new SensorValues(StringHelper.SafeToIntOnlyDigits(this.GetText(str2, "vddgfx[1]:", "mV"), 0, false) / 1000.0);
                gpuStatusList.Add(gpuStatus);
              }
            }
            else
              this._amdReadingError = this._amdReadingError + 1;
          }
          catch (Exception ex)
          {
          }
        }
        // Enrichment applies to AMD entries from either path, whenever the device cache is
        // non-empty.
        List<AmdGpuInfoReader.GpuDeviceInfo> amdData1 = this._amdData;
        if ((amdData1 != null ? (amdData1.Count > 0 ? 1 : 0) : 0) != 0)
        {
          foreach (GpuStatus gpuStatus in gpuStatusList)
          {
            GpuStatus gpu1 = gpuStatus;
            // A card is matched to a device whose sequence number equals its GlobalDeviceId. Cards
            // with no match keep their fields as they are.
            AmdGpuInfoReader.GpuDeviceInfo device = this._amdData.Find(d => d.GetSequence() == gpu1.GlobalDeviceId);
            if (device != null)
            {
              string ? name;
              if (this._amdNames.TryGetValue(device.GetDeviceId(), out name) && !string.IsNullOrEmpty(name))
                gpu1.Name = name;
              else if (!string.IsNullOrEmpty(device.GetVendorName()))
                gpu1.Name = device.GetVendorName();
              gpu1.SubvendorName = device.GetVendor();
              try
              {
                gpu1.Power = new SensorValues((double) this._amdHelper.ReadMemoryClockMhz(device.GetIndex()));
                // Convert.ToUInt32 rounds to the nearest integer, e.g. 80 times 1.25 gives 100. If
                // it throws, the catch leaves the rest of this block unset.
                if (amdPowerFactor > 1.0)
                  gpu1.Power.Value = (double) Convert.ToUInt32(gpu1.Power.Value * amdPowerFactor);
                gpu1.TotalMemory = this._amdHelper.GetDeviceValueById(device.GetDeviceId());
                // Voltage is read here only when the earlier reading produced no value.
                if (!gpu1.Voltage.HasValue())
                  gpu1.Voltage = new SensorValues(this._overclockController.ReadFanCurve(device.GetIndex()) / 1000.0);
              }
              catch (Exception ex)
              {
              }
              try
              {
                gpu1.MemoryTemperature = new SensorValues((double) this._amdHelper.ReadCoreClockMhz(device.GetIndex()));
                gpu1.HotspotTemperature = new SensorValues((double) this._amdHelper.ReadPowerLimitWatts(device.GetIndex()));
              }
              catch (Exception ex)
              {
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        // The raw rocm-smi output is logged as well when it was captured, so the text that failed
        // to parse can be seen.
        if (this._errorCount++ < 5)
        {
          GARVARO.Infrastructure.Logger.LogWarning("AMD GPUInfo error.");
          if (!string.IsNullOrEmpty(str1))
            GARVARO.Infrastructure.Logger.LogWarning("AMD GPUInfo output : " + str1);
        }
      }
      // The number of AMD entries becomes the offset for the Nvidia global ids.
      int count = gpuStatusList.Count;
      string ? str3 = null;
      try
      {
        str3 = ProcessHelper.GetConsoleOutput("nvidia-smi", "--query-gpu=name,pci.bus,index,temperature.gpu,utilization.gpu,fan.speed,power.draw,clocks.sm,clocks.mem,pci.sub_device_id,memory.total --format=csv,noheader,nounits");
        if (!string.IsNullOrEmpty(str3))
        {
          string[] lines = str3.Split(new char[2]{ '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
          for (int index = 0; index < lines.Length; ++index)
          {
            string[] strArray = lines[index].Split(',');
            // Lines with fewer than ten comma-separated fields are skipped.
            if (strArray.Length >= 10)
            {
              GpuStatus gpuStatus = new GpuStatus();
              gpuStatus.GpuVendor = GpuVendor.Nvidia;
              gpuStatus.Name = "Nvidia " + strArray[0];
              // The bus id is parsed as hexadecimal, so 1F becomes 31.
              gpuStatus.PciBusId = Convert.ToInt32(strArray[1].Trim(), 16);
              gpuStatus.VendorDeviceId = Convert.ToInt32(strArray[2].Trim());
              // With two AMD cards, for example, Nvidia index 0 gets global id 2.
              gpuStatus.GlobalDeviceId = count + gpuStatus.VendorDeviceId;
              gpuStatus.Temperature = this.ToSensorValues(strArray[3]);
              gpuStatus.Load = this.ToSensorValues(strArray[4]);
              gpuStatus.FanPercent = this.ToSensorValues(strArray[5]);
              gpuStatus.Power = this.ToSensorValuesD(strArray[6]);
              if (nvidiaPowerFactor > 1.0)
                gpuStatus.Power.Value = (double) Convert.ToUInt32(gpuStatus.Power.Value * nvidiaPowerFactor);
              gpuStatus.CoreClock = this.ToSensorValues(strArray[7]);
              gpuStatus.MemoryClock = this.ToSensorValues(strArray[8]);
              try
              {
                uint result;
                // The sub-device id is parsed as hexadecimal once the 0x prefix is removed. Text
                // that does not parse leaves SubvendorName unset.
                if (uint.TryParse(strArray[9].Trim().Replace("0x", string.Empty), NumberStyles.HexNumber, null, out result))
                  gpuStatus.SubvendorName = PciIdVendors.GetByPciId(result);
              }
              catch (Exception ex)
              {
              }
              gpuStatus.TotalMemory = StringHelper.SafeToInt(strArray[10].Trim());
              NvClocking nvClocking = new NvClocking();
              int unused = 0;
              bool result1 = false;
              int result2 = 0;
              // Only the last ref value is used, as fan RPM. It is stored only when the call
              // succeeds and the value is positive.
              if (nvClocking.GetValues(gpuStatus.VendorDeviceId, ref unused, ref unused, ref unused, ref result1, ref result2) && result2 > 0)
                gpuStatus.FanRpm = new SensorValues((double) result2);
              gpuStatusList.Add(gpuStatus);
            }
          }
        }
      }
      catch (Exception ex)
      {
        if (this._errorCount++ < 5)
        {
          GARVARO.Infrastructure.Logger.LogWarning("Nvidia GPUInfo error.");
          if (!string.IsNullOrEmpty(str3))
            GARVARO.Infrastructure.Logger.LogWarning("Nvidia GPUInfo output : " + str3);
        }
      }
      // An empty poll keeps the earlier static result for GetLastGpuStatusByGlobalId.
      if (gpuStatusList.Count > 0)
        HardwareMonitor._prevResult = gpuStatusList;
      return gpuStatusList;
    }

    /// <summary>
    /// Text that is not a whole number, e.g. "12.5" or "N/A", yields 0, because TryParse sets the
    /// result to 0 on failure.
    /// </summary>
    private SensorValues ToSensorValues(string value)
    {
      int result;
      int.TryParse(value.Trim(), out result);
      return new SensorValues((double) result);
    }

    /// <summary>
    /// Used for power draw, which can carry decimals.
    /// </summary>
    private SensorValues ToSensorValuesD(string value)
    {
      double result;
      StringHelper.GetDoubleInput(value.Trim(), out result);
      return new SensorValues(result);
    }

    /// <summary>
    /// Returns the cached card with the given global id, or null after logging a warning when it is
    /// not found.
    /// </summary>
    public static GpuStatus? GetLastGpuStatusByGlobalId(int globalDeviceId)
    {
      GpuStatus? statusByGlobalId = null;
      List<GpuStatus> list = HardwareMonitor._prevResult;
      if (list == null)
        list = new HardwareMonitor().GetGpu(0.0, 0.0);
      List<GpuStatus> source = list;
      if (source != null)
      {
        statusByGlobalId = source.Find(gpu => gpu.GlobalDeviceId == globalDeviceId);
        if (statusByGlobalId == null)
          GARVARO.Infrastructure.Logger.LogWarning("GetLastGpuStatusByGlobalId failure : " + globalDeviceId.ToString());
      }
      else
        GARVARO.Infrastructure.Logger.LogWarning("GetLastGpuStatusByGlobalId failure : _prevState is null");
      return statusByGlobalId;
    }

    /// <summary>
    /// Reports only drives that are ready, fixed and have a non-zero size. The label falls back to
    /// the drive name when it is empty.
    /// </summary>
    public List<DriveStatus> GetDrive()
    {
      List<DriveStatus> driveStatusList = new List<DriveStatus>();
      try
      {
        foreach (DriveInfo drive in DriveInfo.GetDrives())
        {
          if (drive.IsReady && drive.DriveType == DriveType.Fixed && drive.TotalSize != 0L)
          {
            DriveStatus driveStatus = new DriveStatus();
            string volumeLabel = drive.VolumeLabel;
            if (string.IsNullOrEmpty(volumeLabel))
              volumeLabel = drive.Name;
            driveStatus.Name = volumeLabel;
            driveStatus.Total = drive.TotalSize;
            driveStatus.Available = drive.AvailableFreeSpace;
            driveStatusList.Add(driveStatus);
          }
        }
      }
      catch (Exception ex)
      {
        // An exception stops the enumeration, and the drives added before it are still returned.
        if (this._errorCount++ < 5)
          GARVARO.Infrastructure.Logger.LogException(ex, false, "Drive status error", false, true);
      }
      return driveStatusList;
    }

    /// <summary>
    /// /proc/meminfo gives kilobytes, so both values are multiplied by 1024. For example, MemTotal
    /// 16000000 and MemAvailable 6000000 give Used = 10240000000 bytes. Used is clamped at 0.
    /// </summary>
    public MemoryStatus GetMemory()
    {
      MemoryStatus memoryStatus = new MemoryStatus();
      try
      {
        long result1;
        // A value that fails to parse counts as 0.
        long.TryParse(ProcessHelper.GetConsoleOutput("cat", "/proc/meminfo | awk '/MemTotal/ {print $2}'", null).Trim().Replace("\r\n", string.Empty), out result1);
        long result2;
        long.TryParse(ProcessHelper.GetConsoleOutput("cat", "/proc/meminfo | awk '/MemAvailable/ {print $2}'", null).Trim().Replace("\r\n", string.Empty), out result2);
        memoryStatus.Available = result2 * 1024L;
        memoryStatus.Used = Math.Max(0L, result1 - result2) * 1024L;
      }
      catch
      {
      }
      return memoryStatus;
    }

    /// <summary>
    /// Returns null for uptimes under 60 seconds. The 5- and 15-minute averages are reported as -1
    /// until uptime reaches 300 or 900 seconds.
    /// </summary>
    public CpuAvgLoad? GetCpuAvgLoad(int uptimeSeconds)
    {
      if (uptimeSeconds < 60)
        return null;
      try
      {
        string str = File.ReadAllText("/proc/loadavg");
        if (!string.IsNullOrEmpty(str))
        {
          char[] separator = new char[2]{ ' ', '\t' };
          string[] strArray = str.Split(separator, StringSplitOptions.RemoveEmptyEntries);
          // Averages are scaled by 100 and parsed with the invariant culture. For example, "0.52
          // 1.10 0.80" at an uptime of 400 gives 52, 110 and -1.
          if (strArray.Length >= 3)
            return new CpuAvgLoad(SafeConvert.ToInt32(double.Parse(strArray[0], CultureInfo.InvariantCulture) * 100.0), uptimeSeconds >= 300 ? SafeConvert.ToInt32(double.Parse(strArray[1], CultureInfo.InvariantCulture) * 100.0) : -1, uptimeSeconds >= 900 ? SafeConvert.ToInt32(double.Parse(strArray[2], CultureInfo.InvariantCulture) * 100.0) : -1);
        }
      }
      catch (Exception ex)
      {
      }
      return null;
    }

    /// <summary>
    /// Does nothing. The cached AMD device list and the error counters are kept.
    /// </summary>
    public void Reset()
    {
    }

    public void Open()
    {
    }
  }
}
