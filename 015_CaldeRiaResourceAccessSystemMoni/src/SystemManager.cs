/*
 * Assembles a SystemStatus snapshot. The machine name, OS name and boot time are read once and
 * cached, while admin rights, idle time and all hardware readings are fetched on every GetStatus
 * call. Initialize runs lazily from GetStatus and also starts the HardwareMonitor, which ResetMax
 * relies on to clear recorded sensor maxima.
 */
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Status.System;
using Microsoft.Win32;
using GARVARO.Infrastructure;
using System;
using System.Management;

namespace CaldeRia.ResourceAccess.SystemMonitor
{
    public class SystemManager
    {
        private bool m_initialized = false;
        /// <summary>
        /// The lock is static, so all SystemManager instances share one lock for initialization.
        /// </summary>
        private static object InitializeLock;
        private HardwareMonitor m_hwMonitor;
        private string m_machineName;
        private string m_operatingSystem;
        private DateTime m_startTime;
        private bool m_isService;
        /// <summary>
        /// Computed once per process by the static constructor and reused in every status.
        /// </summary>
        private static string s_dotNetVersion;

        static SystemManager()
        {
            InitializeLock = new object();
            s_dotNetVersion = GARVARO.Infrastructure.Utils.RuntimeHelper.GetDotNet45OrLater();
        }

        public SystemManager(bool isService = false)
        {
            m_isService = isService;
        }

        /// <summary>
        /// Any exception is logged, and the status is returned with the fields set before it. If
        /// initialization failed before the monitor was created, the hardware calls throw and those
        /// fields stay unset.
        /// </summary>
        public SystemStatus GetStatus(ManagedMiner miner)
        {
            Initialize();

            SystemStatus status = new SystemStatus();
            try
            {
                status.MachineName = m_machineName;
                status.OperatingSystem = m_operatingSystem;
                status.IsAdminProcess = GARVARO.Infrastructure.Utils.RuntimeHelper.IsProcessAdministrator();
                status.IsService = m_isService;
                // Both times are UTC, so a boot 3600 seconds ago gives 3600. If the boot time
                // could not be read, m_startTime holds the initialization time, and the count
                // starts from then.
                status.WindowsUptimeSeconds = Convert.ToInt32((DateTime.Now.ToUniversalTime() - m_startTime).TotalSeconds);
                status.IdleTimeMs = (long)GARVARO.Infrastructure.Utils.WinHelper.GetIdleTimeMs();
                status.DotNetVersion = s_dotNetVersion;
                status.CpuStatusList = this.m_hwMonitor.GetCpuStatuses();
                status.GpuStatusList = this.m_hwMonitor.GetGpuStatuses();
                status.DriveStatusList = this.m_hwMonitor.GetDriveStatuses();                
                status.MemoryStatus = this.m_hwMonitor.GetMemoryStatus();
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
            }

            return status;
        }
        
        /// <summary>
        /// The unlocked test skips the lock once initialized, and the second test stops a thread
        /// that waited on the lock from repeating the work. m_initialized is set only after every
        /// step succeeds, so a failure is logged and the whole sequence runs again on the next
        /// GetStatus.
        /// </summary>
        private void Initialize()
        {
            if (!m_initialized)
            {
                lock (InitializeLock)
                {
                    if (!m_initialized)
                    {
                        try
                        {
                            m_machineName = Environment.MachineName;
                            m_operatingSystem = GetOperatingSystemName();
                            m_startTime = GetStartTime();
                            this.m_hwMonitor = new HardwareMonitor();
                            this.m_hwMonitor.Start();
                            m_initialized = true;
                        }
                        catch (Exception exc)
                        {
                            Logger.LogException(exc, false, "SM.Initialize");
                        }
                    }
                }
            }
        }

        private DateTime GetStartTime()
        {
            DateTime dtStartTime = DateTime.UtcNow;
            try
            {
                // Reads LastBootUpTime from the singleton Win32_OperatingSystem WMI instance and
                // converts its DMTF string; any failure keeps the current UTC time as the
                // fallback.
                using (ManagementObject mo = new ManagementObject(@"Win32_OperatingSystem=@"))
                {
                    dtStartTime = ManagementDateTimeConverter.ToDateTime(mo["LastBootUpTime"].ToString());
                }
            }
            catch
            {
                //ignore
            }
            return dtStartTime.ToUniversalTime();
        }
        
        /// <summary>
        /// Clears the recorded min and max on all sensors, and does nothing until Initialize has
        /// created the monitor.
        /// </summary>
        public void ResetMax()
        {
            try
            {
                if (this.m_hwMonitor != null)
                {
                    this.m_hwMonitor.UpdateSensors();
                }
            }

            catch (Exception exc)
            {
                Logger.LogException(exc);
            }
        }

        /// <summary>
        /// Reads a string from HKEY_LOCAL_MACHINE. A missing key or any exception, including a
        /// non-string value failing the cast, gives an empty string, while a missing value under an
        /// existing key gives null.
        /// </summary>
        private string GetRegistryValue(string path, string key)
        {
            try
            {
                using (RegistryKey regKey = Registry.LocalMachine.OpenSubKey(path))
                {
                    return regKey == null ? string.Empty : (string)regKey.GetValue(key);
                }
            }
            catch
            {
                return string.Empty;
            }
        }

        private string GetOperatingSystemName()
        {
            string osValue = GetRegistryValue(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion", "ProductName");
            string versionFix = GetRegistryValue(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion", "CSDVersion");
            if (!string.IsNullOrEmpty(osValue))
            {
                // Prefixes Microsoft unless it is already present, then appends the service pack
                // text: Windows 7 Professional with Service Pack 1 gives Microsoft Windows 7
                // Professional Service Pack 1. Without a ProductName the result is empty, even if
                // CSDVersion exists.
                string osName = osValue.StartsWith("Microsoft") ? string.Empty : "Microsoft ";
                osName += osValue;

                if (!string.IsNullOrEmpty(versionFix))
                {
                    osName += " " + versionFix;
                }
                return osName;
            }

            return string.Empty;
        }
    }
}
