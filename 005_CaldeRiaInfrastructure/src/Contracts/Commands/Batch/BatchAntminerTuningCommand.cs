/*
 * Carries one batch tuning command for Antminer devices as a flat set of settings, which can
 * travel by either DataContract or protobuf-net serialization and can be duplicated through
 * CloneFrom. Each setting is a plain auto-property with a DataMember attribute and a fixed
 * ProtoMember tag from 1 to 61, so the class holds no logic beyond construction and copying. The
 * constructor stamps the command kind inherited from BatchMinerCommand and gives UpdateParamList
 * an empty list. CloneFrom builds a fresh instance and lets the base Copy helper fill inherited
 * state. The private overload then copies every property declared here and gives the copy its own
 * parameter list.
 */
using System.Collections.Generic;
using CaldeRia.Infrastructure.Contracts.ASIC;
using CaldeRia.Infrastructure.Contracts.Settings;

namespace CaldeRia.Infrastructure.Contracts.Commands.Batch
{
    using System = global::System;
    /// <summary>
    /// The alias declared just above makes System mean the global System namespace, so these
    /// attribute names resolve to the framework types even if another namespace called System is in
    /// reach. DataContract is opt-in, so a property here without DataMember would be skipped by
    /// that serializer while protobuf-net could still carry it.
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    [ProtoBuf.ProtoContract]
    public class BatchAntminerTuningCommand : BatchMinerCommand, ICommandCredentials
    {
        /// <summary>
        /// Protobuf identifies each value by its tag number, not its name, so renaming Username
        /// keeps old protobuf messages readable. DataContract matches by member name when no Name
        /// is given, so the same rename changes that contract. Reusing or renumbering a tag breaks
        /// both older senders and older readers.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [ProtoBuf.ProtoMember(1)]
        public string Username { get; set; }
        
        [System.Runtime.Serialization.DataMember]
        [ProtoBuf.ProtoMember(2)]
        public string Password { get; set; }
        
        /// <summary>
        /// Hardware, WorkMode and CoolingMode use types from the ASIC and Settings namespaces
        /// imported above. When cloning, they are assigned as they are and no new instance is made
        /// for them.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [ProtoBuf.ProtoMember(3)]
        public AntminerHardware Hardware { get; set; }
        
        [System.Runtime.Serialization.DataMember]
        [ProtoBuf.ProtoMember(4)]
        public AsicWorkMode WorkMode { get; set; }
        
        /// <summary>
        /// A message that leaves out a tag yields 0 for ints and false for flags, so a receiver
        /// cannot tell an explicit ProfileId of 0 from a missing one.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [ProtoBuf.ProtoMember(5)]
        public int ProfileId { get; set; }
        
        [System.Runtime.Serialization.DataMember]
        [ProtoBuf.ProtoMember(6)]
        public bool ImmersionMode { get; set; }
        
        /// <summary>
        /// None of the int settings has a range check here. Any value, including a negative one, is
        /// stored, serialized and cloned unchanged.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [ProtoBuf.ProtoMember(7)]
        public int AutoDownScaleHw { get; set; }
        
        [System.Runtime.Serialization.DataMember]
        [ProtoBuf.ProtoMember(8)]
        public int RestartMinHashrate { get; set; }
        
        [System.Runtime.Serialization.DataMember]
        [ProtoBuf.ProtoMember(9)]
        public int RestartMaxX { get; set; }
        
        [System.Runtime.Serialization.DataMember]
        [ProtoBuf.ProtoMember(10)]
        public int TriggerReboot { get; set; }
        
        [System.Runtime.Serialization.DataMember]
        [ProtoBuf.ProtoMember(11)]
        public int ChipTempOff { get; set; }
        
        [System.Runtime.Serialization.DataMember]
        [ProtoBuf.ProtoMember(12)]
        public int ChipTargetTemp { get; set; }
        
        [System.Runtime.Serialization.DataMember]
        [ProtoBuf.ProtoMember(13)]
        public bool UseManualFanSpeed { get; set; }
        
        [System.Runtime.Serialization.DataMember]
        [ProtoBuf.ProtoMember(14)]
        public int ManualFanSpeed { get; set; }
        
        [System.Runtime.Serialization.DataMember]
        [ProtoBuf.ProtoMember(15)]
        public bool SilentStart { get; set; }
        
        [System.Runtime.Serialization.DataMember]
        [ProtoBuf.ProtoMember(16)]
        public bool AsicBoost { get; set; }
        
        [System.Runtime.Serialization.DataMember]
        [ProtoBuf.ProtoMember(17)]
        public bool AutoDownScaleWatchTimer { get; set; }
        
        [System.Runtime.Serialization.DataMember]
        [ProtoBuf.ProtoMember(18)]
        public bool FullReboot { get; set; }
        
        /// <summary>
        /// Under protobuf an empty list and a null list both write nothing for tag 19, so after a
        /// round trip a receiver cannot tell them apart.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [ProtoBuf.ProtoMember(19)]
        public List<AmfParamType> UpdateParamList { get; set; }
        
        [System.Runtime.Serialization.DataMember]
        [ProtoBuf.ProtoMember(20)]
        public bool EnableSsh { get; set; }
        
        /// <summary>
        /// MiningFeeRegion is a plain int, not an enum, so no set of allowed values is enforced by
        /// this type.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [ProtoBuf.ProtoMember(21)]
        public int MiningFeeRegion { get; set; }
        
        [System.Runtime.Serialization.DataMember]
        [ProtoBuf.ProtoMember(22)]
        public bool IgnoreMinimumVoltageLimit { get; set; }
        
        [System.Runtime.Serialization.DataMember]
        [ProtoBuf.ProtoMember(23)]
        public int AutofixPeriod { get; set; }
        
        /// <summary>
        /// ProfileAutoSwitching and AutoswitchProfiles at tag 38 are separate fields. Nothing in
        /// this class keeps them equal, and each is serialized and cloned on its own.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [ProtoBuf.ProtoMember(24)]
        public bool ProfileAutoSwitching { get; set; }
        
        [System.Runtime.Serialization.DataMember]
        [ProtoBuf.ProtoMember(25)]
        public bool LowerProfileIfTuningFails { get; set; }
        
        /// <summary>
        /// The Profile thresholds at tags 26 to 30 sit beside similarly named Preset fields at tags
        /// 39 to 44. No code here maps one group onto the other, so setting one leaves the other at
        /// its own value.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [ProtoBuf.ProtoMember(26)]
        public int LowerProfileIfTempAbove { get; set; }
        
        [System.Runtime.Serialization.DataMember]
        [ProtoBuf.ProtoMember(27)]
        public int LowerProfileIfFanPwmAbove { get; set; }
        
        [System.Runtime.Serialization.DataMember]
        [ProtoBuf.ProtoMember(28)]
        public int RaiseProfileIfTempBelow { get; set; }
        
        [System.Runtime.Serialization.DataMember]
        [ProtoBuf.ProtoMember(29)]
        public int RaiseProfileIfFanPwmBelow { get; set; }
        
        [System.Runtime.Serialization.DataMember]
        [ProtoBuf.ProtoMember(30)]
        public int RaiseProfileUpTo { get; set; }
        
        [System.Runtime.Serialization.DataMember]
        [ProtoBuf.ProtoMember(31)]
        public bool DisableUnbalanced { get; set; }
        
        [System.Runtime.Serialization.DataMember]
        [ProtoBuf.ProtoMember(32)]
        public bool DisableVoltcheck { get; set; }
        
        [System.Runtime.Serialization.DataMember]
        [ProtoBuf.ProtoMember(33)]
        public bool WarmupChips { get; set; }
        
        [System.Runtime.Serialization.DataMember]
        [ProtoBuf.ProtoMember(34)]
        public bool ChainBreakProt { get; set; }
        
        [System.Runtime.Serialization.DataMember]
        [ProtoBuf.ProtoMember(35)]
        public bool ResetProfile { get; set; }
        
        [System.Runtime.Serialization.DataMember]
        [ProtoBuf.ProtoMember(36)]
        public AmfCoolingType CoolingMode { get; set; }
        
        /// <summary>
        /// TargetTemp at tag 37 is independent of ChipTargetTemp at tag 12. Both are kept, and a
        /// receiver sees whatever each was set to.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [ProtoBuf.ProtoMember(37)]
        public int TargetTemp { get; set; }
        
        [System.Runtime.Serialization.DataMember]
        [ProtoBuf.ProtoMember(38)]
        public bool AutoswitchProfiles { get; set; }
        
        [System.Runtime.Serialization.DataMember]
        [ProtoBuf.ProtoMember(39)]
        public int LowerPresetIfTemperatureIsHigher { get; set; }
        
        [System.Runtime.Serialization.DataMember]
        [ProtoBuf.ProtoMember(40)]
        public int RaisePresetIfTemperatureIsLower { get; set; }
        
        [System.Runtime.Serialization.DataMember]
        [ProtoBuf.ProtoMember(41)]
        public int LowerPresetIfCoolerSpeedIsHigher { get; set; }
        
        [System.Runtime.Serialization.DataMember]
        [ProtoBuf.ProtoMember(42)]
        public int RaisePresetIfCoolerSpeedIsLower { get; set; }
        
        [System.Runtime.Serialization.DataMember]
        [ProtoBuf.ProtoMember(43)]
        public bool LowerPresetOnAutoTuningFailure { get; set; }
        
        [System.Runtime.Serialization.DataMember]
        [ProtoBuf.ProtoMember(44)]
        public int DontRaisePresetAbove { get; set; }
        
        /// <summary>
        /// AutofixInefficientChipsEvery at tag 45 and AutofixPeriod at tag 23 are likewise two
        /// distinct values with no link in this class.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [ProtoBuf.ProtoMember(45)]
        public int AutofixInefficientChipsEvery { get; set; }
        
        [System.Runtime.Serialization.DataMember]
        [ProtoBuf.ProtoMember(46)]
        public int ChipsCriticalTemperature { get; set; }
        
        [System.Runtime.Serialization.DataMember]
        [ProtoBuf.ProtoMember(47)]
        public bool CheckBalanceOfVoltageDomains { get; set; }
        
        [System.Runtime.Serialization.DataMember]
        [ProtoBuf.ProtoMember(48)]
        public bool CheckIntegrityOfChains { get; set; }
        
        [System.Runtime.Serialization.DataMember]
        [ProtoBuf.ProtoMember(49)]
        public bool CheckVoltageSetting { get; set; }
        
        [System.Runtime.Serialization.DataMember]
        [ProtoBuf.ProtoMember(50)]
        public bool AdaptVoltageToTemperature { get; set; }
        
        [System.Runtime.Serialization.DataMember]
        [ProtoBuf.ProtoMember(51)]
        public bool QuickStart { get; set; }
        
        [System.Runtime.Serialization.DataMember]
        [ProtoBuf.ProtoMember(52)]
        public bool PowerSupplyIsModified { get; set; }
        
        [System.Runtime.Serialization.DataMember]
        [ProtoBuf.ProtoMember(53)]
        public int GlobalVoltage { get; set; }
        
        [System.Runtime.Serialization.DataMember]
        [ProtoBuf.ProtoMember(54)]
        public int GlobalFrequency { get; set; }
        
        [System.Runtime.Serialization.DataMember]
        [ProtoBuf.ProtoMember(55)]
        public int MaxRestartAttempts { get; set; }
        
        [System.Runtime.Serialization.DataMember]
        [ProtoBuf.ProtoMember(56)]
        public int StartupVoltageOffset { get; set; }
        
        [System.Runtime.Serialization.DataMember]
        [ProtoBuf.ProtoMember(57)]
        public int TunerBadChipHashrateThreshold { get; set; }

        /// <summary>
        /// The hotel fee fields take the last tags, 58 to 61. A message written by a sender that
        /// only knows tags 1 to 57 therefore deserializes with HotelFeeEnable false, both strings
        /// null and HotelFeePercent 0.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [ProtoBuf.ProtoMember(58)]
        public bool HotelFeeEnable { get; set; }
        
        [System.Runtime.Serialization.DataMember]
        [ProtoBuf.ProtoMember(59)]
        public string HotelFeeUrl { get; set; }
        
        [System.Runtime.Serialization.DataMember]
        [ProtoBuf.ProtoMember(60)]
        public string HotelFeeWorker { get; set; }
        
        /// <summary>
        /// HotelFeePercent is the only double in the class, so a value such as 2.5 survives
        /// serialization and cloning. No unit or range is applied to it here.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [ProtoBuf.ProtoMember(61)]
        public double HotelFeePercent { get; set; }

        /// <summary>
        /// Every instance built through this constructor, including each clone made by CloneFrom,
        /// starts with the AntminerTuning kind and a non-null, empty parameter list.
        /// </summary>
        public BatchAntminerTuningCommand()
        {
            // The kind is stored on the base class and set here rather than passed in. For any
            // object built by this constructor, it therefore cannot disagree with the concrete
            // type.
            BatchMinerCommandType = BatchMinerCommandType.AntminerTuning;
            // Starting with an empty list lets code add parameters without a null check.
            // DataContractSerializer does not run constructors, so an instance it creates may
            // still hold null here.
            UpdateParamList = new List<AmfParamType>();
        }

        /// <summary>
        /// Returns the copy typed as the base class, so a caller holding a BatchMinerCommand gets
        /// an independent command of this concrete type without casting.
        /// </summary>
        public override BatchMinerCommand CloneFrom()
        {
            // The constructor runs first, so the new object already has the AntminerTuning kind
            // and an empty list before anything is copied into it.
            var cmd = new BatchAntminerTuningCommand();
            // Base Copy is called first for inherited state, and the private overload then sets
            // the properties declared in this class. If Copy wrote any of those same properties,
            // the later call's values would win.
            Copy(this, cmd);
            // The argument count selects the private two-parameter overload, not this
            // parameterless override, so there is no recursion.
            CloneFrom(this, cmd);
            return cmd;
        }
        
        /// <summary>
        /// Copies each property declared in this class from one instance to another, one assignment
        /// per property. A property added above needs a line here as well; otherwise clones
        /// silently keep the constructor default for it, such as 0, false or null.
        /// </summary>
        private void CloneFrom(BatchAntminerTuningCommand from, BatchAntminerTuningCommand to){
            // Strings are immutable, so sharing the reference is enough. Setting a new Password on
            // one command assigns a new string and leaves the other command unchanged.
            to.Username = from.Username;
            to.Password = from.Password;
            to.Hardware = from.Hardware;
            to.WorkMode = from.WorkMode;
            to.ProfileId = from.ProfileId;
            // Bool and int properties are value types, so each assignment gives the copy its own
            // value, and later edits to either command do not reach the other.
            to.ImmersionMode = from.ImmersionMode;
            to.AutoDownScaleHw = from.AutoDownScaleHw;
            to.RestartMinHashrate = from.RestartMinHashrate;
            to.RestartMaxX = from.RestartMaxX;
            to.TriggerReboot = from.TriggerReboot;
            to.ChipTempOff = from.ChipTempOff;
            to.ChipTargetTemp = from.ChipTargetTemp;
            to.UseManualFanSpeed = from.UseManualFanSpeed;
            to.ManualFanSpeed = from.ManualFanSpeed;
            to.SilentStart = from.SilentStart;
            to.AsicBoost = from.AsicBoost;
            to.AutoDownScaleWatchTimer = from.AutoDownScaleWatchTimer;
            to.FullReboot = from.FullReboot;
            to.IgnoreMinimumVoltageLimit = from.IgnoreMinimumVoltageLimit;
            to.AutofixPeriod = from.AutofixPeriod;
            to.ProfileAutoSwitching = from.ProfileAutoSwitching;
            to.LowerProfileIfTuningFails = from.LowerProfileIfTuningFails;
            to.LowerProfileIfTempAbove = from.LowerProfileIfTempAbove;
            to.LowerProfileIfFanPwmAbove = from.LowerProfileIfFanPwmAbove;
            to.RaiseProfileIfTempBelow = from.RaiseProfileIfTempBelow;
            to.RaiseProfileIfFanPwmBelow = from.RaiseProfileIfFanPwmBelow;
            to.RaiseProfileUpTo = from.RaiseProfileUpTo;
            to.DisableUnbalanced = from.DisableUnbalanced;
            to.DisableVoltcheck = from.DisableVoltcheck;
            to.WarmupChips = from.WarmupChips;
            to.ChainBreakProt = from.ChainBreakProt;
            to.ResetProfile = from.ResetProfile;
            to.EnableSsh = from.EnableSsh;
            to.MiningFeeRegion = from.MiningFeeRegion;
            // A new list is built so the copy and the source never share one list; adding or
            // removing parameters on either leaves the other unchanged. The constructor always
            // creates a list, but a null set here (for example by deserialization of a message
            // without field 19) is kept as null in the copy.
            to.UpdateParamList = from.UpdateParamList == null ? null : new List<AmfParamType>(from.UpdateParamList);
            // CoolingMode is copied after the list, not in tag order. The order of these
            // assignments does not matter, because no assignment reads from the target.
            to.CoolingMode = from.CoolingMode;
            to.TargetTemp = from.TargetTemp;
            to.AutoswitchProfiles = from.AutoswitchProfiles;
            to.LowerPresetIfTemperatureIsHigher = from.LowerPresetIfTemperatureIsHigher;
            to.RaisePresetIfTemperatureIsLower = from.RaisePresetIfTemperatureIsLower;
            to.LowerPresetIfCoolerSpeedIsHigher = from.LowerPresetIfCoolerSpeedIsHigher;
            to.RaisePresetIfCoolerSpeedIsLower = from.RaisePresetIfCoolerSpeedIsLower;
            to.LowerPresetOnAutoTuningFailure = from.LowerPresetOnAutoTuningFailure;
            to.DontRaisePresetAbove = from.DontRaisePresetAbove;
            to.AutofixInefficientChipsEvery = from.AutofixInefficientChipsEvery;
            to.ChipsCriticalTemperature = from.ChipsCriticalTemperature;
            to.CheckBalanceOfVoltageDomains = from.CheckBalanceOfVoltageDomains;
            to.CheckIntegrityOfChains = from.CheckIntegrityOfChains;
            to.CheckVoltageSetting = from.CheckVoltageSetting;
            to.AdaptVoltageToTemperature = from.AdaptVoltageToTemperature;
            to.QuickStart = from.QuickStart;
            to.PowerSupplyIsModified = from.PowerSupplyIsModified;
            // GlobalVoltage and GlobalFrequency are copied as raw ints with no scaling, so a
            // source value of 850 arrives as 850.
            to.GlobalVoltage = from.GlobalVoltage;
            to.GlobalFrequency = from.GlobalFrequency;
            to.MaxRestartAttempts = from.MaxRestartAttempts;
            to.StartupVoltageOffset = from.StartupVoltageOffset;
            to.TunerBadChipHashrateThreshold = from.TunerBadChipHashrateThreshold;
            to.HotelFeeEnable = from.HotelFeeEnable;
            // HotelFeeUrl and HotelFeeWorker are shared string references, like the credentials,
            // while HotelFeePercent is copied as a double value.
            to.HotelFeeUrl = from.HotelFeeUrl;
            to.HotelFeeWorker = from.HotelFeeWorker;
            to.HotelFeePercent = from.HotelFeePercent;
        }
    }
}
