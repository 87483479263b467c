/*
 * Holds one mutable point of a fan curve, pairing a temperature with a fan speed; neither value is
 * range-checked.
 */
namespace CaldeRia.ResourceAccess.Gpu.Shared.Entities
{
    public class GpuFanCurve
    {
        private int _Temperature;
        private int _FanSpeed;

        /// <summary>
        /// Leaves both values at zero.
        /// </summary>
        public GpuFanCurve()
        {
        }

        public GpuFanCurve(int temperature, int fanSpeed)
        {
            Temperature = temperature;
            FanSpeed = fanSpeed;
        }

        public int Temperature { get => _Temperature; set => _Temperature = value; }
        public int FanSpeed { get => _FanSpeed; set => _FanSpeed = value; }
    }
}
