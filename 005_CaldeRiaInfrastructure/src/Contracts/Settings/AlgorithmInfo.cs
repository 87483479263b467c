/*
 * Describes one mining algorithm: its key, display name, default and dual default hashrates with
 * metric prefixes, and the AlgorithmSettings that may override them. The GetEffective methods use
 * a custom setting when its Use flag is on and fall back to the defaults otherwise. Copies go
 * through CopyFromFast, which carries identity, name, flags and a deep copy of the settings.
 * CopyFromStatic refreshes the defaults from a reference instance without overwriting a
 * user-defined name.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using CaldeRia.Infrastructure.Components;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Contracts.Settings
{
    [Serializable]
    [DataContract]
    [ProtoContract]
    public class AlgorithmInfo : Configurable<AlgorithmInfo>, ICloneable
    {
        #region Constructors

        // Required for serialization
        public AlgorithmInfo()
        {
            // Every constructor chains here, so AlgorithmSettings is non-null after construction.
            // The GetEffective methods and IsEnabled dereference it without a check.
            AlgorithmSettings = new AlgorithmSettings();
        }

        public AlgorithmInfo(string algorithm, string name, 
            double defaultHashrate, 
            MetricPrefix defaultMetric, 
            bool enabled = true, 
            double dualDefaultHash = 0) : this()
        {
            Algorithm = algorithm;
            DefaultHashrateValue = defaultHashrate;
            DefaultMetric = defaultMetric;
            DualDefaultHashrateValue = dualDefaultHash;
            // The dual metric starts as the primary metric, and only the dual hashrate gets its
            // own value.
            DualDefaultMetric = defaultMetric;
            AlgorithmSettings.Algorithm = algorithm;
            AlgorithmSettings.Enabled = enabled;

            Name = name;
        }

        public AlgorithmInfo(AlgorithmInfo copy) : this()
        {
            CopyFromFast(copy, this);
        }
        #endregion

        #region Properties
        [DataMember]
        [ProtoMember(1)]
        public string Algorithm { get; set; }

        /// <summary>
        /// XmlIgnore leaves the four default values out of XML. After an XML load they hold only
        /// what a constructor or CopyFromStatic sets.
        /// </summary>
        [XmlIgnore]
        public double DefaultHashrateValue { get; set; }

        [XmlIgnore]
        public MetricPrefix DefaultMetric { get; set; }

        [XmlIgnore]
        public double DualDefaultHashrateValue { get; set; }

        [XmlIgnore]
        public MetricPrefix DualDefaultMetric { get; set; }

        public string Name { get; set; }

        public bool IsUserDefined { get; set; }

        public AlgorithmSettings AlgorithmSettings { get; set; }

        #endregion

        #region IClonable Members
        public override AlgorithmInfo Clone()
        {
            return new AlgorithmInfo(this);
        }

        public override void CopyFromClone(AlgorithmInfo clone)
        {
            CopyFromFast(clone, this);
        }

        /// <summary>
        /// The destination keeps its own default and dual default hashrates and metrics, because
        /// these are not copied here. A null source settings object yields new default settings
        /// rather than null.
        /// </summary>
        private void CopyFromFast(AlgorithmInfo sourceAi, AlgorithmInfo destAi)
        {
            destAi.ID = sourceAi.ID;
            destAi.Name = sourceAi.Name;
            destAi.Algorithm = sourceAi.Algorithm;

            destAi.IsModified = sourceAi.IsModified;
            destAi.IsAdded = sourceAi.IsAdded;

            if (sourceAi.AlgorithmSettings != null)
                destAi.AlgorithmSettings = new AlgorithmSettings(sourceAi.AlgorithmSettings);
            else
                destAi.AlgorithmSettings = new AlgorithmSettings();

            destAi.IsUserDefined = sourceAi.IsUserDefined;
        }

        public void CopyFromStatic(AlgorithmInfo staticAi)
        {
            // static could be serialized from some placeholdr info obtained from service - don't overwrite custom settings (i.e. user_defined)
            if (!IsUserDefined || string.IsNullOrEmpty(Name))
                Name = staticAi.Name;

            // Algorithm and all four default values always follow the static instance.
            Algorithm = staticAi.Algorithm;
            DefaultHashrateValue = staticAi.DefaultHashrateValue;
            DefaultMetric = staticAi.DefaultMetric;

            DualDefaultHashrateValue = staticAi.DualDefaultHashrateValue;
            DualDefaultMetric = staticAi.DualDefaultMetric;

            // Keeps the settings' key in step with the new Algorithm.
            if (AlgorithmSettings != null)
                AlgorithmSettings.Algorithm = Algorithm;
        }


        /// <summary>
        /// The non-generic Clone builds the same deep copy as the typed override.
        /// </summary>
        object ICloneable.Clone()
        {
            return new AlgorithmInfo(this);
        }
        #endregion

        public override string GetDescription()
        {
            return Name;
        }

        #region Public Methods
        /// <summary>
        /// Example: with UseCustomHashrate on and HashrateValue 25, this returns 25, and
        /// GetEffectiveMetric returns AlgorithmSettings.Metric. With the flag off,
        /// DefaultHashrateValue and DefaultMetric are used. One flag drives both, so value and unit
        /// stay paired.
        /// </summary>
        public double GetEffectiveHashrate()
        {
            if (!AlgorithmSettings.UseCustomHashrate)
                return DefaultHashrateValue;
            return AlgorithmSettings.HashrateValue;
        }

        public double GetEffectiveDualHashrate()
        {
            if (!AlgorithmSettings.DualUseCustomHashrate)
                return DualDefaultHashrateValue;
            return AlgorithmSettings.DualHashrateValue;
        }

        public MetricPrefix GetEffectiveMetric()
        {
            if (!AlgorithmSettings.UseCustomHashrate)
                return DefaultMetric;
            return AlgorithmSettings.Metric;
        }

        public MetricPrefix GetEffectiveDualMetric()
        {
            if (!AlgorithmSettings.DualUseCustomHashrate)
                return DualDefaultMetric;
            return AlgorithmSettings.DualMetric;
        }

        /// <summary>
        /// Without custom power this returns 0, because there is no default power value.
        /// </summary>
        public int GetEffectivePower()
        {
            if (!AlgorithmSettings.UseCustomPower)
                return 0;
            return AlgorithmSettings.Power;
        }

        public int GetEffectiveDualPower()
        {
            if (!AlgorithmSettings.DualUseCustomPower)
                return 0;
            return AlgorithmSettings.DualPower;
        }

        public bool IsEnabled()
        {
            return AlgorithmSettings.Enabled;
        }

        #endregion
    }
}
