/*
 * Declares P/Invoke bindings to NVML functions exported by the Linux library nvidia-ml.so, each
 * returning an NvmlStatus, and wraps library setup in Init, Shutdown and ReinitializeNvml. Device
 * queries take an NvmlDevice handle from nvmlDeviceGetHandleByIndex, for an index below the count
 * that nvmlDeviceGetCount reports. Unit queries follow the same pattern with NvmlUnit. Init must
 * run before any query, and ReinitializeNvml closes the session and opens it again.
 */
using System.Runtime.InteropServices;
using System.Text;
using CaldeRia.ResourceAccess.Gpu.Shared.Nvml;
using GARVARO.Infrastructure;

namespace CaldeRia.ResourceAccess.Gpu.nvidia.Nvml
{
    public class NvmlLinuxApi
    {
        /// <summary>
        /// Kept private so that callers start the library through Init, which logs a failing
        /// status.
        /// </summary>
        [DllImport("nvidia-ml.so", EntryPoint = "nvmlInit_v2")]
        private static extern NvmlStatus NvmlInitNative();


        [DllImport("nvidia-ml.so", EntryPoint = "nvmlShutdown")]
        private static extern NvmlStatus NvmlShutdownNative();

        [DllImport("nvidia-ml.so", EntryPoint = "nvmlDeviceGetCount_v2")]
        public static extern NvmlStatus nvmlDeviceGetCount(ref uint deviceCount);


        [DllImport("nvidia-ml.so", EntryPoint = "nvmlDeviceGetHandleByIndex_v2")]
        public static extern NvmlStatus nvmlDeviceGetHandleByIndex(
            uint index, ref NvmlDevice device);

        [DllImport("nvidia-ml.so", EntryPoint = "nvmlDeviceGetPowerUsage")]
        public static extern NvmlStatus nvmlDeviceGetPowerUsage(
            NvmlDevice device, ref uint power);

        [DllImport("nvidia-ml.so", EntryPoint = "nvmlDeviceGetPowerManagementLimit")]
        public static extern NvmlStatus nvmlDeviceGetPowerManagementLimit(
            NvmlDevice device, ref uint powerLimit);

        [DllImport("nvidia-ml.so", EntryPoint = "nvmlDeviceGetFanSpeed")]
        public static extern NvmlStatus nvmlDeviceGetFanSpeed(NvmlDevice device, ref uint fanSpeed);

        /// <summary>
        /// Unlike nvmlDeviceGetFanSpeed, this variant takes a fan index, so a caller can read each
        /// fan of a device separately.
        /// </summary>
        [DllImport("nvidia-ml.so", EntryPoint = "nvmlDeviceGetFanSpeed_v2")]
        public static extern NvmlStatus nvmlDeviceGetFanSpeed_v2(NvmlDevice device, uint fan,
            ref uint fanSpeed);


        [DllImport("nvidia-ml.so", EntryPoint = "nvmlUnitGetCount")]
        public static extern NvmlStatus nvmlUnitGetCount(ref uint unitCount);

        [DllImport("nvidia-ml.so", EntryPoint = "nvmlUnitGetHandleByIndex")]
        public static extern NvmlStatus nvmlUnitGetHandleByIndex(uint index,
            ref NvmlUnit unit);

        [DllImport("nvidia-ml.so", EntryPoint = "nvmlUnitGetFanSpeedInfo")]
        public static extern NvmlStatus nvmlUnitGetFanSpeedInfo(NvmlUnit unit,
            ref NvmlUnitFanSpeed fanSpeeds);


        [DllImport("nvidia-ml.so", EntryPoint = "nvmlDeviceGetPciInfo_v2")]
        public static extern NvmlStatus nvmlDeviceGetPciInfo(NvmlDevice device, ref NvmlPciInfo pci);


        /// <summary>
        /// The caller must size the StringBuilder and pass that capacity as length, and the native
        /// call writes the UUID text into it.
        /// </summary>
        [DllImport("nvidia-ml.so", EntryPoint = "nvmlDeviceGetUUID")]
        public static extern NvmlStatus nvmlDeviceGetUUID(NvmlDevice device, StringBuilder sb,
            uint length);


        public static void Init()
        {
            var status = NvmlInitNative();
            // A nonzero status is treated as failure and is only logged, not returned or thrown,
            // so the caller carries on either way.
            if (status != 0) Logger.LogError(string.Format(global::StringTable.GetString(-1041904071), global::StringTable.GetString(-1041904116), status));
        }


        public static void Shutdown()
        {
            // The returned status is ignored, and any exception is swallowed, such as a
            // DllNotFoundException when the library cannot be loaded. Shutdown therefore returns
            // quietly even if Init never succeeded.
            try
            {
                NvmlShutdownNative();
            }
            catch
            {
            }
        }


        public static void ReinitializeNvml()
        {
            // The session is closed before the new one is opened, so Init always starts from a
            // shut-down library.
            Shutdown();
            Init();
        }
    }
}
