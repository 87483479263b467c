/*
 * Carries one miner's state to web clients as a data holder implementing ISharedMiner: identity,
 * host and pool text, status, speed and coin sub-models, temperature readings, per-device lists,
 * tag ids and nullable permission flags. Most properties just read and write a backing field or an
 * auto-property, with no validation. The constructor creates only TagList. The pool, device and
 * fan lists stay null until assigned, which is why the Has* checks test for null before counting.
 * HidePoolInfo strips pool details from a model that is already filled.
 */
using CaldeRia.Infrastructure.Shared.Mining;
using System;
using System.Collections.Generic;

using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Cloud.WebModels
{
    public class MinerModel : ISharedMiner
    {
        private string _hostname;
        private string _hostDescription;
        private int _groupId;
        private string _description;
        private int _parentId;
        private string _pool;
        private string _temperature;
        private StatusInfoModel _statusInfo;
        private SpeedInfoModel _speedInfo;
        private CoinInfoModel _coinInfo;
        /// <summary>
        /// Null until assigned; HidePoolInfo empties this list in place rather than replacing it.
        /// </summary>
        private List<PoolModel> poolList;
        private List<DeviceModel> _gpuList;
        private List<DeviceModel> _pgaList;
        /// <summary>
        /// Like the GPU, PGA and CPU lists, this starts null, so readers go through HasAsic or
        /// check for null themselves.
        /// </summary>
        private List<DeviceModel> asicList;
        private List<DeviceModel> _cpuList;
        /// <summary>
        /// No count or range check is applied to these integers.
        /// </summary>
        private List<int> asicFanList;
        private MinerCapabilities _capabilities;
        private bool _hasValidStatus;
        private bool _hasFirmwareLicense;
        private MetadataModel _metaData;

        public MinerModel()
        {
            // TagList is the one list the constructor creates, so tags can be added at once; every
            // other list starts null.
            this.TagList = new List<int>();
        }

        /// <summary>
        /// ID is an auto-property with no backing field, unlike most members here; the attribute
        /// gives it the data member name "id".
        /// </summary>
        [DataMember(Name = "id")]
        public int ID { get; set; }

        public string Name { get; set; }

        public string Hostname
        {
            get { return this._hostname; }
            set { this._hostname = value; }
        }

        public string HostDescription
        {
            get { return this._hostDescription; }
            set { this._hostDescription = value; }
        }

        public int GroupID
        {
            get { return this._groupId; }
            set { this._groupId = value; }
        }

        /// <summary>
        /// Both Newtonsoft.Json and data contract serialization leave Description out, so it is
        /// neither written to nor read from serialized output and can only be set in code.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        [IgnoreDataMember]
        public string Description
        {
            get { return this._description; }
            set { this._description = value; }
        }

        /// <summary>
        /// Excluded from serialization like Description, so a model built by deserializing keeps
        /// ParentId at 0.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        [IgnoreDataMember]
        public int ParentId
        {
            get { return this._parentId; }
            set { this._parentId = value; }
        }

        public string Pool
        {
            get { return this._pool; }
            set { this._pool = value; }
        }

        /// <summary>
        /// Temperature is free text, kept apart from the integer Max/Avg/Low values below; nothing
        /// here keeps the two consistent.
        /// </summary>
        public string Temperature
        {
            get { return this._temperature; }
            set { this._temperature = value; }
        }

        public string Hardware { get; set; }

        public string SoftwareType { get; set; }

        public string MacAddress { get; set; }

        public string SerialNumber { get; set; }

        public string MinerType { get; set; }

        public string Algorithm { get; set; }

        public string AsicDetails { get; set; }

        public string AsicDescription { get; set; }

        public string AsicHardware { get; set; }

        public string FirmwareDate { get; set; }

        public string FirmwareMiningProfile { get; set; }

        public StatusInfoModel StatusInfo
        {
            get { return this._statusInfo; }
            set { this._statusInfo = value; }
        }

        public ProgressInfoModel ProgressInfo { get; set; }

        public SpeedInfoModel SpeedInfo
        {
            get { return this._speedInfo; }
            set { this._speedInfo = value; }
        }

        public CoinInfoModel CoinInfo
        {
            get { return this._coinInfo; }
            set { this._coinInfo = value; }
        }

        /// <summary>
        /// These three integers are set independently; no check keeps Low &lt;= Avg &lt;= Max.
        /// </summary>
        public int MaxTemperatureValue { get; set; }

        public int AvgTemperatureValue { get; set; }

        public int LowTemperatureValue { get; set; }

        public bool IsChipTemp { get; set; }

        public bool IsRunning { get; set; }

        public bool IsHashing { get; set; }

        public bool IsOffline { get; set; }

        public bool Enabled { get; set; }

        public string UserNotes { get; set; }

        public string Info { get; set; }

        public DateTime UpdatedUtc { get; set; }

        public DateTime CreatedTimeUtc { get; set; }

        /// <summary>
        /// Updated is a separate string and is not derived from UpdatedUtc, so each must be set by
        /// whoever fills the model.
        /// </summary>
        public string Updated { get; set; }

        public DateTime LastSuccessfulApiUtc { get; set; }

        public List<PoolModel> PoolList
        {
            get { return this.poolList; }
            set { this.poolList = value; }
        }

        public List<DeviceModel> GpuList
        {
            get { return this._gpuList; }
            set { this._gpuList = value; }
        }

        public List<DeviceModel> PgaList
        {
            get { return this._pgaList; }
            set { this._pgaList = value; }
        }

        public List<DeviceModel> AsicList
        {
            get { return this.asicList; }
            set { this.asicList = value; }
        }

        public List<DeviceModel> CpuList
        {
            get { return this._cpuList; }
            set { this._cpuList = value; }
        }

        public List<int> AsicFanList
        {
            get { return this.asicFanList; }
            set { this.asicFanList = value; }
        }

        public List<int> TagList { get; set; }

        /// <summary>
        /// The Can* flags are nullable, so each has three states: true, false, or null when never
        /// assigned; a reader testing == true treats null the same as false.
        /// </summary>
        public bool? CanReboot { get; set; }

        public bool? CanStop { get; set; }

        public bool? CanRestart { get; set; }

        public bool? CanStart { get; set; }

        public bool? CanPool { get; set; }

        public bool? CanPoolSwitch { get; set; }

        public bool? CanPoolSave { get; set; }

        public bool? CanPoolUserDefined { get; set; }

        public bool? CanEnable { get; set; }

        public bool? CanDisable { get; set; }

        public bool? CanMove { get; set; }

        public bool? CanEdit { get; set; }

        /// <summary>
        /// Capabilities is a separate object from the Can* flags above, and nothing here keeps them
        /// in step.
        /// </summary>
        public MinerCapabilities Capabilities
        {
            get { return this._capabilities; }
            set { this._capabilities = value; }
        }

        public bool HasValidStatus
        {
            get { return this._hasValidStatus; }
            set { this._hasValidStatus = value; }
        }

        public bool HasFirmwareLicense
        {
            get { return this._hasFirmwareLicense; }
            set { this._hasFirmwareLicense = value; }
        }

        public MetadataModel MetaData
        {
            get { return this._metaData; }
            set { this._metaData = value; }
        }

        /// <summary>
        /// Sets Pool to null and empties PoolList in place. When PoolList is null, the ?. skips
        /// Clear, so no exception is thrown. Clear changes the existing list, so any other
        /// reference to that same list also sees it empty. CoinInfo and the other fields are left
        /// as they are.
        /// </summary>
        public void HidePoolInfo()
        {
            this.Pool = null;

            this.PoolList?.Clear();
        }
        /// <summary>
        /// Returns true only for a non-null list with at least one entry: null gives false, an
        /// empty list gives false, and a list of two devices gives true. &amp;&amp; short-circuits,
        /// so Count is never read on null.
        /// </summary>
        public bool HasAsic()
        {
            return (this.AsicList != null) && (this.AsicList.Count > 0);
        }

        /// <summary>
        /// Same null-then-count test as HasAsic, applied to GpuList.
        /// </summary>
        public bool HasGpu()
        {
            return (this.GpuList != null) && (this.GpuList.Count > 0);
        }

        /// <summary>
        /// Same test, applied to CpuList.
        /// </summary>
        public bool HasCpu()
        {
            return (this.CpuList != null) && (this.CpuList.Count > 0);
        }

        /// <summary>
        /// Same test, applied to PgaList.
        /// </summary>
        public bool HasPga()
        {
            return (this.PgaList != null) && (this.PgaList.Count > 0);
        }
    }
}
