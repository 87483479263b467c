/*
 * Holds the user's per-algorithm choices. These cover enablement, custom hashrate and power for
 * primary and dual mining with their metric prefixes, start, delay and stop clocking profiles,
 * batch commands, launch options and benchmark results. Each Use flag decides whether its matching
 * value applies, which is how AlgorithmInfo's GetEffective methods read them. CopyFromFast copies
 * everything, cloning BatchCommands and copying benchmark results into the target's own list.
 * CopyFromBenchmarkRelated takes only the hashrate, power and benchmark part.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using CaldeRia.Infrastructure.Components;
using CaldeRia.Infrastructure.Contracts.Clocking;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Contracts.Settings
{
    [Serializable]
    [ProtoContract]
    public class AlgorithmSettings : ICloneable
    {
        #region Constructors

        // Required for serialization
        public AlgorithmSettings()
        {
            // An algorithm starts enabled and both metrics start at Mega, so a HashrateValue of 25
            // reads as 25 Mega until Metric changes.
            Enabled = true;
            Metric = MetricPrefix.Mega;
            DualMetric = MetricPrefix.Mega;
            HashrateValue = 0;

            // Both collections are non-null after construction. CopyFromFast clones BatchCommands
            // and writes benchmark results into the existing list, and both steps rely on this.
            BatchCommands = new BatchCommands();
            BenchmarkResultList = new List<BenchmarkResult>();
        }

        public AlgorithmSettings(string algorithm) : this()
        {
            Algorithm = algorithm;
        }

        public AlgorithmSettings(string algorithm, double hashrateValue, MetricPrefix metric) : this()
        {
            Algorithm = algorithm;
            HashrateValue = hashrateValue;
            Metric = metric;
            // The dual hashrate and metric start equal to the primary ones.
            DualHashrateValue = hashrateValue;
            DualMetric = metric;
        }

        /// <summary>
        /// Chaining to the parameterless constructor gives this instance the list that CopyFromFast
        /// copies benchmark results into.
        /// </summary>
        public AlgorithmSettings(AlgorithmSettings copy) : this()
        {
            CopyFromFast(copy, this);
        }
        #endregion

        #region Properties
        public bool Enabled { get; set; }
        public string Algorithm { get; set; }
        /// <summary>
        /// DefaultValue attributes only describe defaults as metadata. The constructor itself sets
        /// Enabled, the two metrics, HashrateValue and the two collections.
        /// </summary>
        [DefaultValue(false)]
        public bool UseCustomHashrate { get; set; }
        [DefaultValue(0)]
        public double HashrateValue { get; set; }
        public MetricPrefix Metric { get; set; }
        [DefaultValue(false)]
        public bool UseCustomPower { get; set; }
        [DefaultValue(0)]
        public int Power { get; set; }

        [DefaultValue(false)]
        public bool DualUseCustomHashrate { get; set; }
        [DefaultValue(0)]
        public double DualHashrateValue { get; set; }
        public MetricPrefix DualMetric { get; set; }
        [DefaultValue(false)]
        public bool DualUseCustomPower { get; set; }
        [DefaultValue(0)]
        public int DualPower { get; set; }

        /// <summary>
        /// Each clocking stage, whether start, delay or stop, has a Use flag, a profile id and a
        /// profile type that defaults to Single.
        /// </summary>
        [DefaultValue(false)]
        public bool UseStartClockingProfile { get; set; }
        [DefaultValue(0)]
        public int StartClockingProfile { get; set; }

        [DefaultValue(ClockingProfileType.Single)] 
        public ClockingProfileType StartClockingProfileType { get; set; }

        [DefaultValue(false)] 
        public bool UseStopClockingProfile { get; set; }

        [DefaultValue(0)] 
        public int StopClockingProfile { get; set; }

        [DefaultValue(ClockingProfileType.Single)] 
        public ClockingProfileType StopClockingProfileType { get; set; }

        [DefaultValue(false)]
        public bool UseBatchCommands { get; set; }

        public BatchCommands BatchCommands { get; set; }

        public string AdditionalCommandLine { get; set; }

        [DefaultValue(false)]
        public bool OverrideRunAsAdmin { get; set; }

        [DefaultValue(false)]
        public bool RunAsAdmin { get; set; }

        public string EngineType { get; set; }

        public List<BenchmarkResult> BenchmarkResultList { get; set; }


        [DefaultValue(false)]
        public bool UseDelayClockingProfile { get; set; }

        [DefaultValue(0)] 
        public int DelayClockingProfile { get; set; }

        [DefaultValue(ClockingProfileType.Single)]
        public ClockingProfileType DelayClockingProfileType { get; set; }
        #endregion


        #region IClonable Members
        /// <summary>
        /// Returns a deep copy built through the copy constructor.
        /// </summary>
        public object Clone()
        {
            return new AlgorithmSettings(this);
        }

        /// <summary>
        /// Overwrites every field of this instance with the clone's values.
        /// </summary>
        public void CopyFromClone(AlgorithmSettings clone)
        {
            CopyFromFast(clone, this);
        }

        private void CopyFromFast(AlgorithmSettings copyFrom, AlgorithmSettings copyTo)
        {
            copyTo.Enabled = copyFrom.Enabled;

            copyTo.Algorithm = copyFrom.Algorithm;

            copyTo.UseCustomHashrate = copyFrom.UseCustomHashrate;
            copyTo.HashrateValue = copyFrom.HashrateValue;
            copyTo.Metric = copyFrom.Metric;
            copyTo.UseCustomPower = copyFrom.UseCustomPower;
            copyTo.Power = copyFrom.Power;

            copyTo.DualUseCustomHashrate = copyFrom.DualUseCustomHashrate;
            copyTo.DualHashrateValue = copyFrom.DualHashrateValue;
            copyTo.DualMetric = copyFrom.DualMetric;
            copyTo.DualUseCustomPower = copyFrom.DualUseCustomPower;
            copyTo.DualPower = copyFrom.DualPower;

            copyTo.UseStartClockingProfile = copyFrom.UseStartClockingProfile;
            copyTo.StartClockingProfile = copyFrom.StartClockingProfile;
            copyTo.StartClockingProfileType = copyFrom.StartClockingProfileType;

            copyTo.UseDelayClockingProfile = copyFrom.UseDelayClockingProfile;
            copyTo.DelayClockingProfile = copyFrom.DelayClockingProfile;
            copyTo.DelayClockingProfileType = copyFrom.DelayClockingProfileType;

            copyTo.UseStopClockingProfile = copyFrom.UseStopClockingProfile;
            copyTo.StopClockingProfile = copyFrom.StopClockingProfile;
            copyTo.StopClockingProfileType = copyFrom.StopClockingProfileType;

            copyTo.UseBatchCommands = copyFrom.UseBatchCommands;
            // The source's BatchCommands must be non-null, which every constructor here ensures.
            copyTo.BatchCommands = copyFrom.BatchCommands.Clone();

            copyTo.AdditionalCommandLine = copyFrom.AdditionalCommandLine;
            copyTo.OverrideRunAsAdmin = copyFrom.OverrideRunAsAdmin;
            copyTo.RunAsAdmin = copyFrom.RunAsAdmin;
            copyTo.EngineType = copyFrom.EngineType;
            // Benchmark results go into copyTo's existing list through CloneHelper, so the target
            // does not take a reference to the source list.
            CloneHelper.CopyFromBasicList(copyFrom.BenchmarkResultList, copyTo.BenchmarkResultList);
        }


        /// <summary>
        /// Copies only the algorithm key, engine type, and the hashrate, metric and power values
        /// with their Use flags for primary and dual, plus the benchmark results. Enabled, the
        /// clocking profiles, batch commands, the additional command line and the admin options
        /// keep their current values.
        /// </summary>
        public void CopyFromBenchmarkRelated(AlgorithmSettings algoSettings)
        {
            Algorithm = algoSettings.Algorithm;
            EngineType = algoSettings.EngineType;

            HashrateValue = algoSettings.HashrateValue;
            Metric = algoSettings.Metric;
            Power = algoSettings.Power;
            UseCustomHashrate = algoSettings.UseCustomHashrate;
            UseCustomPower = algoSettings.UseCustomPower;

            DualHashrateValue = algoSettings.DualHashrateValue;
            DualMetric = algoSettings.DualMetric;
            DualPower = algoSettings.DualPower;
            DualUseCustomHashrate = algoSettings.DualUseCustomHashrate;
            DualUseCustomPower = algoSettings.DualUseCustomPower;
            CloneHelper.CopyFromBasicList(algoSettings.BenchmarkResultList, BenchmarkResultList);
        }

        #endregion
    }
}
