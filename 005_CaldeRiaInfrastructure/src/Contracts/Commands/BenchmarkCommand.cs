using System.Collections.Generic;
using System.Runtime.Serialization;
using CaldeRia.Infrastructure.Contracts.Clocking;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Settings;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Contracts.Commands
{
    /// <summary>
    /// Runs one algorithm for at most MaxTime seconds on the given GPUs to measure its hash
    /// rate, with the engine, pools, command line and clocking profiles to use.
    /// </summary>
    [DataContract]
    [ProtoContract]
    public class BenchmarkCommand : MinerCommand
    {
        public BenchmarkCommand() : base(MinerCommandType.Benchmark)
        {
            EngineSettings = new MinerEngineSettings();
            PoolList = new List<int>();
            GpuList = new List<int>();
            GpuOrderList = new List<int>();
            MinerConfigFileSettings = new List<MinerConfigFileSettings>();
        }

        public BenchmarkCommand(string algorithm, List<int> gpuList, int startClockingExtraSeconds, int maxTime) : this()
        {
            EngineSettings.Algorithm = algorithm;
            if (gpuList != null)
                GpuList.AddRange(gpuList);
            StartClockingExtraSeconds = startClockingExtraSeconds;
            MaxTime = maxTime;
        }

        [DataMember] [ProtoMember(1)] public MinerEngineSettings EngineSettings { get; set; }
        [DataMember] [ProtoMember(2)] public List<int> PoolList { get; set; }
        [DataMember] [ProtoMember(3)] public List<int> GpuList { get; set; }
        [DataMember] [ProtoMember(4)] public int StartClockingExtraSeconds { get; set; }
        [DataMember] [ProtoMember(5)] public int MaxTime { get; set; }
        [DataMember] [ProtoMember(6)] public bool OfflineBenchmark { get; set; }
        [DataMember] [ProtoMember(7)] public string CommandLineParams { get; set; }
        [DataMember] [ProtoMember(8)] public List<MinerConfigFileSettings> MinerConfigFileSettings { get; set; }
        [DataMember] [ProtoMember(9)] public bool UseStartClockingProfile { get; set; }
        [DataMember] [ProtoMember(10)] public int StartClockingProfile { get; set; }
        [DataMember] [ProtoMember(11)] public ClockingProfileType StartClockingProfileType { get; set; }
        [DataMember] [ProtoMember(12)] public bool UseDelayClockingProfile { get; set; }
        [DataMember] [ProtoMember(13)] public int DelayClockingProfile { get; set; }
        [DataMember] [ProtoMember(14)] public ClockingProfileType DelayClockingProfileType { get; set; }
        [DataMember] [ProtoMember(15)] public bool UseStopClockingProfile { get; set; }
        [DataMember] [ProtoMember(16)] public int StopClockingProfile { get; set; }
        [DataMember] [ProtoMember(17)] public ClockingProfileType StopClockingProfileType { get; set; }
        [DataMember] [ProtoMember(18)] public bool RunAsAdmin { get; set; }
        [DataMember] [ProtoMember(19)] public bool OverrideRunAsAdmin { get; set; }
        [DataMember] [ProtoMember(20)] public bool UseGpuMapping { get; set; }
        [DataMember] [ProtoMember(21)] public List<int> GpuOrderList { get; set; }
        [DataMember] [ProtoMember(22)] public BatchCommands BatchCommands { get; set; }
        [DataMember] [ProtoMember(23)] public int Samples { get; set; }

        /// <summary> The run's time limit in seconds (MaxTime). </summary>
        public int Timeout => MaxTime;

        /// <summary> The GPUs benchmarked (GpuList). </summary>
        public List<int> DeviceSelectedList => GpuList;
    }
}
