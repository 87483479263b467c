/*
 * Reports a fan's current percentage and RPM and whether it runs automatically; all three stay
 * settable after construction.
 */
namespace CaldeRia.ResourceAccess.Gpu.Shared.Entities
{
    public class GpuFanValue
    {
        public GpuFanValue(int currentPercent, int currentRpm, bool isAuto)
        {
            CurrentPercent = currentPercent;
            CurrentRpm = currentRpm;
            IsAuto = isAuto;
        }

        public int CurrentPercent { get; set; }

        public int CurrentRpm { get; set; }

        public bool IsAuto { get; set; }
    }
}
