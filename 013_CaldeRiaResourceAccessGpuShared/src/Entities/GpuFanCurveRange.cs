/*
 * Pairs the allowed temperature range with the allowed fan speed range; both are fixed at
 * construction and may be null.
 */
namespace CaldeRia.ResourceAccess.Gpu.Shared.Entities
{
    public class GpuFanCurveRange
    {
        private readonly GpuFanRange _Temperature;
        private readonly GpuFanRange _FanSpeed;

        public GpuFanCurveRange(GpuFanRange temperature, GpuFanRange fanSpeed)
        {
            _Temperature = temperature;
            _FanSpeed = fanSpeed;
        }

        public GpuFanRange Temperature => _Temperature;

        public GpuFanRange FanSpeed => _FanSpeed;
    }
}
