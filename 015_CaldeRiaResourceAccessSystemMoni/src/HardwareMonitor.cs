/*
 * Reads CPU, GPU and RAM sensors through the OpenHardwareMonitor Computer, and fixed-drive space
 * through DriveInfo, turning each into the status contracts of the system report. Start must run
 * first: it enables the CPU, GPU and RAM groups and opens the Computer, and the Get methods walk
 * only the hardware found by Open. Each Get method refreshes the matching hardware, matches
 * sensors by type and name prefix, and converts readings through BuildSensorValue, where -1 marks
 * a missing or out-of-range value. UpdateSensors clears the min and max recorded on every sensor,
 * so the maxima reported afterwards start over from that call.
 */
using CaldeRia.Infrastructure.Contracts.Status.System;
using OpenHardwareMonitor.Hardware;
using GARVARO.Infrastructure;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace CaldeRia.ResourceAccess.SystemMonitor
{
    internal sealed class HardwareMonitor
    {
        /// <summary>
        /// One Computer instance serves every call, and the min and max values on its sensors
        /// persist between calls until UpdateSensors resets them.
        /// </summary>
        private Computer m_computer = new Computer();

        public void Start()
        {
            // Drives are read through DriveInfo instead, so no storage group is enabled here.
            m_computer.CPUEnabled = true;
            m_computer.GPUEnabled = true;
            m_computer.RAMEnabled = true;
            m_computer.Open();
        }

        public void UpdateSensors()
        {
            try
            {
                // The visitor walks every hardware item and its sensors, clearing each sensor's
                // recorded minimum and maximum; the readings themselves are not refreshed here,
                // because the Get methods do that through Update.
                IVisitor visitors = new SensorVisitor(delegate (ISensor sensor)
                {
                    sensor.ResetMin();
                    sensor.ResetMax();                    
                });
                m_computer.Accept(visitors);
            }

            catch (Exception exc)
            {
                Logger.LogException(exc);
            }
        }

        /// <summary>
        /// Builds one CpuStatus per CPU hardware item, filling loads, temperatures, power, clocks
        /// and topology; on an unexpected exception it logs and returns the entries collected so
        /// far.
        /// </summary>
        public List<CpuStatus> GetCpuStatuses()
        {
            List<CpuStatus> list = new List<CpuStatus>();

            try
            {
                foreach (IHardware hw in m_computer.Hardware)
                {
                    if (hw.HardwareType == HardwareType.CPU)
                    {
                        try
                        {
                            // A failed refresh is ignored, so the sensors keep their previous
                            // values and a status is still produced for this CPU.
                            hw.Update();
                        }
                        catch
                        {
                        }
                        CpuStatus current = new CpuStatus();
                        // The entry is added before it is filled, so a later exception still
                        // leaves this CPU in the returned list with whatever fields were already
                        // set.
                        list.Add(current);
                        current.Name = hw.Name;

                        foreach (ISensor sensor in hw.Sensors)
                        {
                            if (sensor.SensorType == SensorType.Load)
                            {
                                // Per-core sensors are appended in the order the hardware
                                // enumerates them, so positions in CoreLoadList, CoreTempList and
                                // CoreClockList follow that order, while the single total or
                                // package sensor fills the scalar field.
                                if (sensor.Name.StartsWith("CPU Core"))
                                {
                                    current.CoreLoadList.Add(BuildSensorValue(sensor));
                                }

                                else if (sensor.Name.StartsWith("CPU Total"))
                                {
                                    current.Load = BuildSensorValue(sensor);
                                }

                            }

                            else if (sensor.SensorType == SensorType.Temperature)
                            {
                                if (sensor.Name.StartsWith("CPU Core"))
                                {
                                    current.CoreTempList.Add(BuildSensorValue(sensor));
                                }

                                else if (sensor.Name.StartsWith("CPU Package"))
                                {
                                    current.Temperature = BuildSensorValue(sensor);
                                }
                            }

                            else if (sensor.SensorType == SensorType.Power)
                            {
                                if (sensor.Name.StartsWith("CPU Package"))
                                {
                                    current.PackagePower = BuildSensorValue(sensor);
                                }

                                else if (sensor.Name.StartsWith("CPU Cores"))
                                {
                                    current.CorePower = BuildSensorValue(sensor);
                                }
                            }

                            else if (sensor.SensorType == SensorType.Clock && sensor.Name.StartsWith("CPU Core"))
                            {
                                current.CoreClockList.Add(BuildSensorValue(sensor));
                            }
                        }

                        try
                        {
                            // Core and thread counts come from non-public fields read by
                            // reflection. If a field is absent, GetField returns null and the
                            // resulting exception lands in the empty catch below, leaving
                            // CoreCount and ThreadPerCore as they were.
                            current.CoreCount = (hw.GetType().GetField("coreCount", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(hw) as Nullable<int>).Value;
                            object[] oThreads = hw.GetType().GetField("cpuidThreads", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(hw) as object[];
                            if (oThreads != null && oThreads.Length > 0 && oThreads[0] is object[])
                            {
                                // Threads per core is taken as the length of the first core's
                                // thread array; for example, a first entry holding 2 items gives
                                // ThreadPerCore 2.
                                current.ThreadPerCore = (oThreads[0] as object[]).Length;
                            }

                            // Any value outside 1 to 4 is replaced by 1, so 0 or 8 both become 1.
                            if (current.ThreadPerCore < 1 || current.ThreadPerCore > 4)
                            {
                                current.ThreadPerCore = 1;
                            }
                        }
                        catch
                        {
                            //ignore
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                Logger.LogException(exc, false, "HWM.GetCpuStatus");
            }

            return list;
        }

        /// <summary>
        /// Builds one GpuStatus per Ati or Nvidia adapter, with the same handling as GetCpuStatuses
        /// for refresh failures and exceptions.
        /// </summary>
        public List<GpuStatus> GetGpuStatuses()
        {
            List<GpuStatus> list = new List<GpuStatus>();

            try
            {
                foreach (IHardware hw in m_computer.Hardware)
                {
                    if (hw.HardwareType == HardwareType.GpuAti || hw.HardwareType == HardwareType.GpuNvidia)
                    {
                        try
                        {
                            hw.Update();
                        }

                        catch
                        {
                        }
                        GpuStatus current = new GpuStatus();
                        list.Add(current);
                        current.Name = hw.Name;
                        // Only two GPU types pass the filter above, so any adapter that is not
                        // Nvidia is reported as AMD.
                        current.GpuVendor = hw.HardwareType == HardwareType.GpuNvidia ? CaldeRia.Infrastructure.Contracts.GPU.GpuVendor.Nvidia : CaldeRia.Infrastructure.Contracts.GPU.GpuVendor.AMD;

                        foreach (ISensor sensor in hw.Sensors)
                        {
                            // Temperature, fan, control, voltage and load are single fields, so
                            // when an adapter exposes several sensors of one type the last one
                            // enumerated wins.
                            if (sensor.SensorType == SensorType.Temperature)
                            {
                                current.Temperature = BuildSensorValue(sensor);
                            }
                            else if (sensor.SensorType == SensorType.Fan)
                            {
                                current.FanRpm = BuildSensorValue(sensor);
                            }
                            else if (sensor.SensorType == SensorType.Control)
                            {
                                current.FanPercent = BuildSensorValue(sensor);
                            }
                            else if (sensor.SensorType == SensorType.Clock)
                            {
                                if (sensor.Name.StartsWith("GPU Core"))
                                {
                                    current.CoreClock = BuildSensorValue(sensor);
                                }
                                else if (sensor.Name.StartsWith("GPU Memory"))
                                {
                                    current.MemoryClock = BuildSensorValue(sensor);
                                }
                            }
                            else if (sensor.SensorType == SensorType.Voltage)
                            {
                                // Voltage readings or maxima above 5000 are reported as -1; a
                                // reading of 6000 becomes -1 while 1.1 passes unchanged.
                                current.Voltage = BuildSensorValue(sensor, 5000);
                            }
                            else if (sensor.SensorType == SensorType.Load)
                            {
                                current.Load = BuildSensorValue(sensor);
                            }
                        }
                    }
                }                
            }
            catch (Exception exc)
            {
                Logger.LogException(exc, false, "HWM.GetGpuStatus");
            }

            return list;
        }

        /// <summary>
        /// Lists fixed drives that are ready, with total and free bytes; removable, network and
        /// not-ready drives are skipped, and an exception logs and returns the drives gathered so
        /// far.
        /// </summary>
        public List<DriveStatus> GetDriveStatuses()
        {
            List<DriveStatus> list = new List<DriveStatus>();

            try
            {
                DriveInfo[] oDrives = DriveInfo.GetDrives();
                foreach (DriveInfo drive in oDrives)
                {
                    if (drive.IsReady && drive.DriveType == DriveType.Fixed)
                    {
                        DriveStatus current = new DriveStatus();
                        string volume = drive.VolumeLabel;
                        if (string.IsNullOrEmpty(volume))
                        {
                            // Unlabelled drives get a generic name, so C:\ without a label becomes
                            // "Drive  (C:\)" with two spaces, while the label Data on D:\ gives
                            // "Data (D:\)".
                            volume = "Drive ";
                        }
                        current.Name = volume + " (" + drive.Name + ")";
                        current.Total = drive.TotalSize;
                        // AvailableFreeSpace is the space available to the current user, which can
                        // be less than the drive's total free space when quotas apply.
                        current.Available = drive.AvailableFreeSpace;                        
                        list.Add(current);
                    }
                }
            }

            catch (Exception exc)
            {
                Logger.LogException(exc, false, "HWM.GetDrives");
            }

            return list;
        }

        /// <summary>
        /// Fills Used and Available in bytes from the RAM sensors. Unlike the CPU and GPU paths, a
        /// failing Update is not swallowed here, so it ends the loop and the method returns
        /// whatever was set before.
        /// </summary>
        public MemoryStatus GetMemoryStatus()
        {
            MemoryStatus information = new MemoryStatus();

            try
            {
                foreach (IHardware hw in m_computer.Hardware)
                {
                    if (hw.HardwareType == HardwareType.RAM)
                    {
                        hw.Update();
                        foreach (ISensor sensor in hw.Sensors)
                        {
                            if (sensor.SensorType == SensorType.Data)
                            {
                                if (sensor.Name.StartsWith("Memory Used"))
                                {
                                    // The sensor reports GiB, so 8 yields 8589934592 bytes, and a
                                    // missing reading of -1 yields -1073741824.
                                    information.Used = (long)(GetSensorValue(sensor) * 1024d * 1024d * 1024d); //convert GiB to bytes
                                }
                                else if (sensor.Name.StartsWith("Memory Available"))
                                {
                                    information.Available = (long)(GetSensorValue(sensor) * 1024d * 1024d * 1024d); //convert GiB to bytes
                                }
                            }
                        }
                    }
                }                
            }
            catch (Exception exc)
            {
                Logger.LogException(exc, false, "HWM.GetMemoryInformation");
            }

            return information;
        }

        /// <summary>
        /// Packs the current and maximum readings into SensorValues, using -1 for a reading the
        /// sensor lacks. A maxValue of -1 turns the cap off; otherwise value and highest are
        /// checked separately, so an in-range current reading is kept even when its maximum becomes
        /// -1.
        /// </summary>
        private SensorValues BuildSensorValue(ISensor sensor, int maxValue = -1)
        {
            double value = sensor.Value != null ? sensor.Value.Value : -1d;
            double highest = sensor.Max != null ? sensor.Max.Value : -1d;
            if (maxValue != -1 && value > maxValue)
            {
                value = -1;
            }
            if (maxValue != -1 && highest > maxValue)
            {
                highest = -1;
            }
            return new SensorValues(value, highest);
        }

        /// <summary>
        /// Uses the same null handling as BuildSensorValue but returns only the current reading,
        /// with no cap.
        /// </summary>
        private double GetSensorValue(ISensor sensor)
        {
            return sensor.Value != null ? sensor.Value.Value : -1;
        }
    }
}
