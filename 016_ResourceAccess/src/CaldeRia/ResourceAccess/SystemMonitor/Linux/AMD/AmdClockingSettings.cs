/*
 * Holds the clocking limits for one adapter, which GpuClockTuner.ReadClockingSettings fills in
 * from parsed command output: the highest core and memory clock states, two further maxima and the
 * hwmon folder index. It only stores values, with a plain get and set for each.
 */
namespace CaldeRia.ResourceAccess.SystemMonitor.Linux.AMD
{
    public class AmdClockingSettings
    {
        private int _maxCoreClockState;
        private int _maxMemoryClockState;
        private int _maxVoltageState;
        private int _highestVoltage;
        /// <summary>
        /// Starts at -1 and keeps that value unless ReadClockingSettings finds both maximum clock
        /// states above zero and then looks up the folder index.
        /// </summary>
        private int _hwmonIdx = -1;


        /// <summary>
        /// Max pstate that the gpu supports, core clockwise
        /// </summary>
        public int MaxCoreClockState
        {
            get => _maxCoreClockState;
            set => _maxCoreClockState = value;
        }


        /// <summary>
        /// Max pstate that the gpu supports, memory clockwise
        /// </summary>
        public int MaxMemoryClockState
        {
            get => _maxMemoryClockState;
            set => _maxMemoryClockState = value;
        }


        public int MaxVoltageState
        {
            get => _maxVoltageState;
            set => _maxVoltageState = value;
        }


        public int HighestVoltage
        {
            get => _highestVoltage;
            set => _highestVoltage = value;
        }


        public int HwmonIdx
        {
            get => _hwmonIdx;
            set => _hwmonIdx = value;
        }
    }
}
