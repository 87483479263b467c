/*
 * Gathers GPUs on Linux from two loaders into one list, reads their clocking settings into an
 * AbSystem and applies command lists to them. The constructor first tries to start the NVML API,
 * then loads GPUs from the GpuClockTuner loader followed by the NvClocking loader.
 * GetClockingSettings reads every loaded GPU and sorts the results by ID. SetClockingSettings
 * merges commands into one GpuSet per GpuId. setState then hands each set to the GPU at that
 * position in the list, so list order decides which GPU a command id reaches.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CaldeRia.Infrastructure.Contracts.Clocking;
using CaldeRia.ResourceAccess.Gpu.Shared.Entities;
using CaldeRia.ResourceAccess.SystemMonitor.Linux.nvidia;
using GARVARO.Infrastructure;

namespace CaldeRia.ResourceAccess.SystemMonitor.Linux
{
    public class LinuxClockingManager : ClockingManagerBase<LinuxClockingManager>
    {
        /// <summary>
        /// Wires in the default loaders; the internal constructor lets other instances be passed
        /// in.
        /// </summary>
        public LinuxClockingManager() : this(new GpuClockTuner(), new NvClocking())
        {
        }

        /// <summary>
        /// Filled once in the constructor and never changed afterwards; getGpu uses a command's
        /// GpuId directly as an index into this list.
        /// </summary>
        private readonly List<ISimlpeGpu> nv = new List<ISimlpeGpu>();

        internal LinuxClockingManager(GpuClockTuner amd, NvClocking nvidia)
        {
            // A failed NVML start is only logged, so construction still completes and GPUs from
            // the first loader are still loaded.
            try
            {
                Gpu.nvidia.Nvml.NvmlLinuxApi.Init();
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, false, "LinuxClockingManager: Failed to init Nvidia Driver", false);
            }

            loadGpus(amd, nvidia);
            Logger.LogMessage("LinuxClockingManager: loaded gpu count: " + nv.Count);
        }

        protected override CaldeRia.Infrastructure.Contracts.Clocking.AbSystem GetClockingSettings()
        {
            var result = new CaldeRia.Infrastructure.Contracts.Clocking.AbSystem();

            Logger.LogMessage("LinuxClockingManager: Get Clocking Settings, gpu count: " + nv.Count);

            try
            {
                // With more than one GPU the reads run in parallel, so results arrive in no fixed
                // order and are sorted afterwards.
                if (nv.Count > 1)
                {
                    // List.Add is not thread-safe, so each parallel read adds its result under
                    // this lock.
                    var locker = new Object();
                    Parallel.ForEach(nv, (ISimlpeGpu x) =>
                    {
                        var settings = x.GetAbGpu();
                        // A GPU whose read returns null is skipped with a warning, so GpuList can
                        // hold fewer entries than nv.
                        if (settings != null)
                        {
                            lock (locker)
                            {
                                result.GpuList.Add(settings);
                            }
                        }
                        else
                        {
                            Logger.LogWarning(string.Format("LinuxClockingManager: Failed to read gpu: globalDeviceId {0}; subsystemDeviceId: {1}; name: {2}"
                                , x.GlobalDeviceId, x.VendorDeviceId, x.Name));
                        }
                    });

                    // Restores a stable order; reads that finish as IDs 2, 0, 1 end up as 0, 1, 2.
                    result.GpuList.Sort((CaldeRia.Infrastructure.Contracts.Clocking.AbGpu x, CaldeRia.Infrastructure.Contracts.Clocking.AbGpu y) => x.ID.CompareTo(y.ID));
                }
                else
                {
                    foreach (ISimlpeGpu x in nv)
                    {
                        var settings = x.GetAbGpu();
                        if (settings != null)
                        {
                            result.GpuList.Add(settings);
                        }
                        else
                        {
                            Logger.LogWarning(string.Format("LinuxClockingManager: Failed to read gpu: globalDeviceId {0}; subsystemDeviceId: {1}; name: {2}"
                                , x.GlobalDeviceId, x.VendorDeviceId, x.Name));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception stops the remaining reads; whatever was already collected is still
                // returned and nothing is rethrown.
                Logger.LogException(ex, false, "LinuxClockingManager: GetClockingSettings failed", false);
            }

            Logger.LogMessage("LinuxClockingManager: loaded clocking settings for gpu count: " + result.GpuList.Count);

            return result;
        }


        protected override bool SetClockingSettings(List<CaldeRia.Infrastructure.Contracts.Clocking.AbCommand> commandList)
        {
            GpuSet gpuSetState;
            // Keyed by GpuId so several commands for one GPU merge into a single GpuSet that is
            // applied once.
            var states = new Dictionary<int, GpuSet>();

            foreach (var command in commandList)
            {
                if (!states.TryGetValue(command.GpuId, out gpuSetState))
                {
                    gpuSetState = new GpuSet();
                    states.Add(command.GpuId, gpuSetState);
                }

                switch (command.Type)
                {
                    // Absolute, offset and min variants all write the same field, so the last
                    // command wins; CoreClock 1500 followed by CoreClockOffset 100 leaves 100.
                    case AbSettingsType.CoreClock:
                    case AbSettingsType.CoreClockOffset:
                    case AbSettingsType.CoreClockMin:
                        gpuSetState.CoreClock = new GpuValue<int>(command.Value);
                        break;
                    case AbSettingsType.MemoryClock:
                    case AbSettingsType.MemoryClockOffset:
                    case AbSettingsType.MemoryClockMin:
                        gpuSetState.MemoryClock = new GpuValue<int>(command.Value);
                        break;
                    case AbSettingsType.Voltage:
                    case AbSettingsType.VoltageOffset:
                        gpuSetState.Voltage = new GpuValue<int>(command.Value);
                        break;
                    case AbSettingsType.MemoryVoltage:
                        gpuSetState.MemoryVoltage = new GpuValue<int>(command.Value);
                        break;
                    case AbSettingsType.PowerLimitPercentage:
                        gpuSetState.PowerLimit = new GpuValue<int>(command.Value);
                        break;
                    case AbSettingsType.PowerLimitWatt:
                        gpuSetState.PowerLimitWatt = new GpuValue<int>(command.Value);
                        break;
                    case AbSettingsType.FanSpeed:
                    case AbSettingsType.TargetTemp:
                        // Auto selects the parameterless GpuFanSet, otherwise the command value is
                        // passed; FanSpeed and TargetTemp share this field.
                        gpuSetState.Fan = command.Auto ? new GpuFanSet() : new GpuFanSet(command.Value);
                        break;
                    case AbSettingsType.SocVoltage:
                        gpuSetState.SocVoltage = new GpuValue<int>(command.Value);
                        break;
                    case AbSettingsType.SocClock:
                        gpuSetState.SocClock = new GpuValue<int>(command.Value);
                        break;
                    case AbSettingsType.MinVoltage:
                        gpuSetState.MinVoltage = new GpuValue<int>(command.Value);
                        break;
                    // The reset runs at once inside the loop, before setState applies any other
                    // changes collected for that GPU.
                    case AbSettingsType.ResetToFactory:
                        resetSingleGpu(command.GpuId);
                        break;
                }
            }

            // Types not listed in the switch add nothing, so their set only reaches a GPU if other
            // commands gave it values.
            return setState(states);
        }

        private void loadGpus(GpuClockTuner amd, NvClocking nvidia)
        {
            // The first loader numbers its devices from 0; the second starts at the count already
            // loaded, so with two GPUs from the first loader the second one's ids start at 2.
            int deviceId = 0;
            nv.AddRange(amd.LoadGpuDevices(deviceId));

            deviceId = nv.Count;
            nv.AddRange(nvidia.GetAllGpus(deviceId));

            foreach (var gpu in nv)
            {
                Logger.LogMessage(string.Format("LinuxClockingManager: Load device: globalDeviceId: {0}; subsytemDeviceId: {1}; name: {2}; busId: {3}, subVendor: {4}",
                    gpu.GlobalDeviceId, gpu.VendorDeviceId, gpu.Name, gpu.PciBusId, gpu.SubvendorName));
            }
        }

        private ISimlpeGpu getGpu(int deviceID)
        {
            // An id at or beyond the list count yields null with a warning instead of throwing.
            if (nv.Count > deviceID)
            {
                return nv[deviceID];
            }

            Logger.LogWarning(string.Format("LinuxClockingManager: device with id {0} not found", deviceID));
            return null;
        }

        private bool setState(Dictionary<int, GpuSet> changes)
        {
            bool isOk = true;
            // One exception from any GPU stops the remaining ones and makes the result false; ids
            // with no matching GPU are skipped without affecting the result.
            try
            {
                Logger.LogMessage("LinuxClockingManager.setGpuState: Start");

                foreach (var deviceSet in changes)
                {
                    // Sets whose HasValue reports false are skipped, so a GPU only receiving a
                    // reset or unknown commands is not touched again here.
                    if (deviceSet.Value.HasValue())
                    {
                        var gpu = getGpu(deviceSet.Key);
                        if (gpu != null)
                        {
                            Logger.LogMessage(string.Format("LinuxClockingManager.setGpuState: try apply state to device: {0}; subsytemDeviceId: {1}",
                              gpu.GlobalDeviceId, gpu.VendorDeviceId));
                            gpu.SetState(deviceSet.Value);
                        }
                    }
                }
                Logger.LogMessage("LinuxClockingManager.setGpuState: completed");
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, false, "LinuxClockingManager.setGpuState: Failed to apply GPU state changes.", false);
                isOk = false;
            }

            return isOk;
        }

        private void resetSingleGpu(int id)
        {
            ISimlpeGpu gpu = getGpu(id);
            // An unknown id returns null and has already been logged by getGpu, so nothing further
            // happens.
            gpu?.Reset();
        }
    }
}
