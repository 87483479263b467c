using ProtoBuf;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ComponentModel;

namespace CaldeRia.Infrastructure.Contracts.Settings
{
    /// <summary>
    /// Per-engine settings: supported algorithms, dual-mining lists, and Windows and Linux
    /// download, path and executable overrides.
    /// </summary>
    [DataContract]
    [ProtoContract]
    public class EngineAlgorithmSettings : ICloneable
    {
        #region Constructors

        /// <summary>
        /// New settings start enabled with an empty algorithm list; the dual lists stay null until
        /// Copy or deserialization fills them.
        /// </summary>
        public EngineAlgorithmSettings()
        {
            this.AlgorithmSupportSettingsList =
                new List<AlgorithmSupportSettings>();
            this.Enabled = true;
        }

        /// <summary>
        /// Calls this() first so the defaults are in place, then Copy overwrites every field.
        /// </summary>
        public EngineAlgorithmSettings(EngineAlgorithmSettings copy)
            : this()
        {
            Copy(copy, this);
        }

        #endregion

        #region Properties

        [DataMember, ProtoMember(1)]
        public string EngineType { get; set; }

        /// <summary>
        /// These settings describe Algorithms.
        /// The Algorithm property is the name of the compatible algorithm.
        /// The MinerArgument property is the Miner Argument used for
        /// the Algorithm.
        /// </summary>
        [DataMember, ProtoMember(2)]
        public List<AlgorithmSupportSettings> AlgorithmSupportSettingsList { get; set; }

        /// <summary>
        /// Each Use flag enables its matching custom value; the Linux fields 11 to 16 mirror the
        /// Windows fields 3 to 8.
        /// </summary>
        [DataMember, ProtoMember(3)]
        [DefaultValue(false)]
        public bool UseCustomDownloadUrl { get; set; }

        [DataMember, ProtoMember(4)]
        public string CustomDownloadUrl { get; set; }

        [DataMember, ProtoMember(5)]
        [DefaultValue(false)]
        public bool UseCustomInstancePath { get; set; }

        [DataMember, ProtoMember(6)]
        public string CustomInstancePath { get; set; }

        [DataMember, ProtoMember(7)]
        [DefaultValue(false)]
        public bool UseCustomExecutable { get; set; }

        [DataMember, ProtoMember(8)]
        public string CustomExecutable { get; set; }

        [DataMember, ProtoMember(9)]
        public string PreferredVersion { get; set; }

        [DataMember, ProtoMember(10)]
        public string PreferredComputeVersion { get; set; }

        [DataMember, ProtoMember(11)]
        [DefaultValue(false)]
        public bool LinuxUseCustomDownloadUrl { get; set; }

        [DataMember, ProtoMember(12)]
        public string LinuxCustomDownloadUrl { get; set; }

        [DataMember, ProtoMember(13)]
        [DefaultValue(false)]
        public bool LinuxUseCustomInstancePath { get; set; }

        [DataMember, ProtoMember(14)]
        public string LinuxCustomInstancePath { get; set; }

        [DataMember, ProtoMember(15)]
        [DefaultValue(false)]
        public bool LinuxUseCustomExecutable { get; set; }

        [DataMember, ProtoMember(16)]
        public string LinuxCustomExecutable { get; set; }

        [DataMember, ProtoMember(17)]
        public bool Enabled { get; set; }

        /// <summary>
        /// May be null on instances built by the default constructor; Copy treats null as an empty
        /// list.
        /// </summary>
        [DataMember, ProtoMember(18)]
        public List<AlgorithmSupportSettings> DualSecondarySettingsList { get; set; }
        [DataMember, ProtoMember(19)]
        public List<AlgorithmSupportSettings> DualPrimarySettingsList { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// The explicit ICloneable version and the typed Clone both use the copy constructor, so
        /// they return the same deep copy.
        /// </summary>
        object ICloneable.Clone()
        {
            return new EngineAlgorithmSettings(this);
        }

        public EngineAlgorithmSettings Clone()
        {
            return new EngineAlgorithmSettings(this);
        }

        /// <summary>
        /// Copies algorithm engine settings.
        /// </summary>
        private void Copy(EngineAlgorithmSettings source, EngineAlgorithmSettings target)
        {
            target.EngineType = source.EngineType;
            target.UseCustomDownloadUrl = source.UseCustomDownloadUrl;
            target.CustomDownloadUrl = source.CustomDownloadUrl;
            target.UseCustomInstancePath = source.UseCustomInstancePath;
            target.CustomInstancePath = source.CustomInstancePath;
            target.UseCustomExecutable = source.UseCustomExecutable;
            target.CustomExecutable = source.CustomExecutable;
            target.PreferredVersion = source.PreferredVersion;
            target.PreferredComputeVersion = source.PreferredComputeVersion;

            target.LinuxUseCustomDownloadUrl = source.LinuxUseCustomDownloadUrl;
            target.LinuxCustomDownloadUrl = source.LinuxCustomDownloadUrl;
            target.LinuxUseCustomInstancePath = source.LinuxUseCustomInstancePath;
            target.LinuxCustomInstancePath = source.LinuxCustomInstancePath;
            target.LinuxUseCustomExecutable = source.LinuxUseCustomExecutable;
            target.LinuxCustomExecutable = source.LinuxCustomExecutable;


            //  Clone the algorithm lists
            target.AlgorithmSupportSettingsList = new List<AlgorithmSupportSettings>();
            if (source.AlgorithmSupportSettingsList != null)
                source.AlgorithmSupportSettingsList.ForEach(
                    x => target.AlgorithmSupportSettingsList.Add(x.Clone()));

            target.DualSecondarySettingsList = new List<AlgorithmSupportSettings>();
            if (source.DualSecondarySettingsList != null)
                source.DualSecondarySettingsList.ForEach(
                    x => target.DualSecondarySettingsList.Add(x.Clone()));
            target.DualPrimarySettingsList = new List<AlgorithmSupportSettings>();
            if (source.DualPrimarySettingsList != null)
                source.DualPrimarySettingsList.ForEach(
                    x => target.DualPrimarySettingsList.Add(x.Clone()));
            target.Enabled = source.Enabled;
        }

        #endregion
    }
}
