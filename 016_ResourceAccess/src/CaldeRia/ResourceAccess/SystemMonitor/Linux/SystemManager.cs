/*
 * Builds a Linux system status snapshot for callers that poll it repeatedly. The first GetStatus
 * call runs Init under a static lock, which records the OS version, estimates the boot time and,
 * if enabled, opens a HardwareMonitor. Every later call fills fixed fields and adds CPU, GPU,
 * drive and memory data only when that monitor exists. The NVIDIA driver version is re-read
 * through nvidia-smi only when nvBlocker lets a call through; otherwise the cached DriverInfo is
 * reused. The OpenCL members return -1 or null.
 */
using System;
using CaldeRia.Infrastructure.Contracts.Clocking;
using CaldeRia.Infrastructure.Contracts.Status.System;
using CaldeRia.ResourceAccess.Gpu;
using CaldeRia.ResourceAccess.Gpu.Shared;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;
using GpuVendor = CaldeRia.Infrastructure.Contracts.GPU.GpuVendor;

namespace CaldeRia.ResourceAccess.SystemMonitor.Linux
{
    public class SystemManager : ISystemManager, IOpenClProvider
    {
        /// <summary>
        /// Set to true only after Init finishes without throwing, so a failed initialization is
        /// tried again on the next GetStatus call.
        /// </summary>
        private bool hasInitialized;
        private DateTime startUp;
        private readonly bool isService;
        private readonly bool isAdminProcess;
        private string osVersion;
        private HardwareMonitor hardwareMonitor;
        private readonly TimedBlocker nvBlocker = new TimedBlocker(5, 0);
        private bool enableHardwareMonitoring = true;
        /// <summary>
        /// Starts empty, so the reported driver version is null until a query succeeds.
        /// </summary>
        private DriverInfo nvInfo = new DriverInfo();
        public SystemManager(bool isService = false, bool isAdminProcess = false)
        {
            this.isService = isService;
            this.isAdminProcess = isAdminProcess;
        }
        /// <summary>
        /// Static, so initialization of every SystemManager instance in the process goes through
        /// this one lock.
        /// </summary>
        private static Object lockInit = new Object();

        /// <summary>
        /// Only Init reads this flag, so it must be set before the first GetStatus call; later
        /// changes do not create or drop the monitor.
        /// </summary>
        public void SetEnableHardwareMonitoring(bool enableHardwareMonitoring)
        {
            this.enableHardwareMonitoring = enableHardwareMonitoring;
        }

        /// <summary>
        /// Any exception is logged and the partly filled status is still returned; LastRefreshUtc
        /// is set before the try block, so it is always present.
        /// </summary>
        public SystemStatus GetStatus(double amdPowerFactor, double nvidiaPowerFactor, bool includeCpuMonitoring)
        {
            Init();
            var ss = new SystemStatus { LastRefreshUtc = DateTime.UtcNow };
            try
            {
                if (nvBlocker.TryPass())
                {
                    // A failed query returns an empty DriverInfo, which replaces the cached one,
                    // so the version becomes null until the next successful pass.
                    nvInfo = GetNvInfo();
                }

                ss.IsLinux = true;
                ss.MachineName = Environment.MachineName;
                ss.OperatingSystem = osVersion;
                ss.IsAdminProcess = isAdminProcess;
                ss.IsService = isService;
                // Convert.ToInt32 rounds to the nearest even integer, so a boot estimate 3600.5 s
                // ago reports 3600.
                ss.WindowsUptimeSeconds = Convert.ToInt32((DateTime.Now.ToUniversalTime() - startUp).TotalSeconds);
                ss.IdleTimeMs = 0;
                ss.DotNetVersion = Environment.Version.ToString();
                ss.DotNetVersionOk = true;
                ss.NvidiaDriverVersion = nvInfo.GetDriverVersion();

                // Null when monitoring was disabled or Init failed, leaving the hardware lists at
                // their defaults.
                if (hardwareMonitor != null)
                {
                    ss.CpuStatusList = hardwareMonitor.GetCpu();
                    ss.GpuStatusList = hardwareMonitor.GetGpu(amdPowerFactor, nvidiaPowerFactor);
                    ss.DriveStatusList = hardwareMonitor.GetDrive();
                    ss.MemoryStatus = hardwareMonitor.GetMemory();
                    ss.CpuLoad = hardwareMonitor.GetCpuAvgLoad(ss.WindowsUptimeSeconds);
                }
            }
            catch (Exception ex)
            {
                GARVARO.Infrastructure.Logger.LogException(ex);
            }
            return ss;
        }

        public void ResetMax()
        {
            try
            {
                // Does nothing when no monitor was opened.
                hardwareMonitor?.Reset();
            }
            catch (Exception ex)
            {
                GARVARO.Infrastructure.Logger.LogException(ex);
            }
        }

        public int GetOpenClPlatformId(GpuVendor gpuVendor)
        {
            return -1;
        }

        public int GetOpenClIndexByPciBusId(int pciBusId)
        {
            return -1;
        }

        public System.Collections.Generic.List<OpenClDevice> GetOpenClDeviceList()
        {
            return null;
        }

        public IGpuComputer GetGpuSystem()
        {
            return null;
        }

        public void ReInitialize()
        {
        }
        
        public string GetGpuReport()
        {
            var reportBuilder = new GpuReportBuilder();
            // hardwareMonitor is null before the first GetStatus call and whenever monitoring is
            // disabled, so the builder gets null in those cases.
            return reportBuilder.BuildReport(hardwareMonitor);
        }

        /// <summary>
        /// The outer check skips the lock on every later call; the inner check stops a thread that
        /// waited on the lock from initializing a second time.
        /// </summary>
        private void Init()
        {
            if (!hasInitialized)
            {
                lock (lockInit)
                {
                    if (!hasInitialized)
                    {
                        try
                        {
                            GARVARO.Infrastructure.Logger.LogMessage("Initializing system manager instance ...");
                            osVersion = GetOsVersion();
                            startUp = GetStartupTimestampUtc();

                            if (enableHardwareMonitoring)
                            {
                                hardwareMonitor = new HardwareMonitor();
                                // If Open throws, the field keeps the new monitor but
                                // hasInitialized stays false, so the next call creates and opens
                                // another one.
                                hardwareMonitor.Open();
                            }
                            hasInitialized = true;
                        }
                        catch (Exception ex)
                        {
                            GARVARO.Infrastructure.Logger.LogException(ex, false, "Failed to initialize system manager instance.");
                        }
                    }
                }
            }
        }

        private DateTime GetStartupTimestampUtc()
        {
            // Environment.TickCount64 is a 64-bit millisecond count since boot, so the estimated
            // boot time stays valid after long uptimes.
            return DateTime.UtcNow - TimeSpan.FromMilliseconds(Environment.TickCount64);
        }

        private string GetOsVersion()
        {
            return Environment.OSVersion.VersionString;
        }

        public IClockingManager GetClockingManager(ClockingManagerType clockingManagerType)
        {
            // The requested clocking manager type is not consulted; every call gets the same
            // shared Linux instance.
            return Singleton<LinuxClockingManager>.Instance;
        }

        private DriverInfo GetNvInfo()
        {
            var nvInfo = new DriverInfo();
            try
            {
                // A null or failed output makes Trim or the process call throw, and the catch
                // below returns the empty DriverInfo.
                var output = ProcessHelper.GetConsoleOutput("nvidia-smi", "--query-gpu=driver_version --format=csv,noheader -i 0", null, false);
                // The first GPU's driver version is stored as the driver version text.
                nvInfo.SetDriverVersion(output.Trim());
            }
            catch
            {
                // ignored
            }
            return nvInfo;
        }

        /// <summary>
        /// Holds driver text between nvidia-smi queries.
        /// </summary>
        private sealed class DriverInfo
        {
            private string driverName;
            private string driverVersion;

            public string GetDriverName()
            {
                return driverName;
            }

            public void SetDriverName(string name)
            {
                driverName = name;
            }

            public string GetDriverVersion()
            {
                return driverVersion;
            }

            public void SetDriverVersion(string version)
            {
                driverVersion = version;
            }
        }
    }
}
