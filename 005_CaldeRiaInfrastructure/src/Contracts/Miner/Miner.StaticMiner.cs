/*
 * Holds the settings and runtime state of a miner that runs on one host, and serializes them
 * through data contracts and fixed protobuf member numbers. A private MapCopyTo copies settings
 * between instances. It backs the copy constructor, CopyFromClone and both template methods, where
 * a withoutSystem flag keeps host-specific values. UpdateLinkedObjects turns the stored pool and
 * host IDs into Pool, SecondaryPool and Host through the collections provider, so it has to run
 * after loading or after an ID changes. The description, command-availability, coin and
 * API-address methods then read those links together with ControlState and the profit-miner flag.
 */
using CaldeRia.Infrastructure.Components;
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Infrastructure.Components.Devices;
using CaldeRia.Infrastructure.Contracts.Commands;
using CaldeRia.Infrastructure.Contracts.Hosts;
using CaldeRia.Infrastructure.Contracts.Pool;
using CaldeRia.Infrastructure.Contracts.Settings;
using CaldeRia.Infrastructure.Contracts.Status.System;
using CaldeRia.Infrastructure.Contracts.System;
using CaldeRia.Infrastructure.Entities;
using CaldeRia.Localization;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Collection;
using GARVARO.Infrastructure.ReleaseManagement;
using GARVARO.Infrastructure.Utils;
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Xml.Serialization;

namespace CaldeRia.Infrastructure.Contracts.Miner
{
    /// <summary>
    /// Both DataContract and protobuf serialize this class, so each ProtoMember number identifies a
    /// field in stored data and must stay stable; a new member needs a number not used here.
    /// </summary>
    [Serializable]
    [DataContract]
    [ProtoContract]
    public class ManagedMiner : MinerBase, IConfigurable<ManagedMiner>, ICollectionItem<ManagedMiner, ICollectionsProvider>
    {
        public const int NoTopPrioritize = -1;
        public const int BenchmarkCombined = -1;

        /// <summary>
        /// Created inline, so it is non-null after construction. MapCopyTo does not copy it, so a
        /// clone made through the copy constructor starts with a new, empty instance.
        /// </summary>
        public AmazingInfo AmazingInfo { get; set; } = new AmazingInfo();

        /// <summary>
        /// Initialize gives every list and pair list an empty instance, so adders and the
        /// CloneHelper calls in MapCopyTo have a target to work on.
        /// </summary>
        public ManagedMiner()
            : base()
        {
            Initialize();
        }

        /// <summary>
        /// Initialize must run before MapCopyTo, because several CloneHelper calls receive the
        /// target's own lists, and Initialize allocates those lists. Passing false copies HostId
        /// and RecentGpuList as well.
        /// </summary>
        public ManagedMiner(ManagedMiner copy)
            : base(copy)
        {
            Initialize();
            MapCopyTo(copy, this, false);
        }

        /// <summary>
        /// Resolved into Host by UpdateLinkedObjects. MapCopyTo copies it only when withoutSystem
        /// is false, so applying a template never moves a miner to another host.
        /// </summary>
        [DataMember]
        [ProtoMember(1)]
        public int HostId { get; set; }

        /// <summary>
        /// The device a managed miner runs on is its host.
        /// </summary>
        [XmlIgnore]
        public int DeviceId => HostId;

        /// <summary>
        /// Decides whether UpdateLinkedObjects looks up PoolId among single pools or group pools.
        /// For profit miners, that method overwrites it with Group.
        /// </summary>
        [DataMember]
        [ProtoMember(2)]
        public PoolType PoolType { get; set; }

        [DataMember]
        [ProtoMember(3)]
        public int PoolId { get; set; }

        /// <summary>
        /// Runtime link filled by UpdateLinkedObjects and left out of XML. When it is null,
        /// GetEnabledFeatures cuts commands down to the offline set and GetHostnameForApi returns
        /// null.
        /// </summary>
        [XmlIgnore]
        public Host Host { get; set; }

        /// <summary>
        /// Resolved from PoolId and PoolType. For a profit miner it is instead a group pool built
        /// on the fly from PoolProfitList. GetAsSinglePoolLimited requires it to be non-null.
        /// </summary>
        [XmlIgnore]
        public PoolBase Pool { get; set; }

        /// <summary>
        /// Always looked up among single pools by SecondaryPoolId, whatever PoolType is.
        /// </summary>
        [XmlIgnore]
        public PoolBase SecondaryPool { get; set; }

        /// <summary>
        /// Multi-line text with one NAME=VALUE entry per line; Initialize fills in a default block.
        /// </summary>
        [DataMember]
        [ProtoMember(5)]
        public string EnvironmentVars { get; set; }

        [DataMember]
        [ProtoMember(6)]
        public string CommandLineParams { get; set; }

        [DataMember]
        [ProtoMember(7)]
        public bool UseBatchCommands { get; set; }

        [DataMember]
        [ProtoMember(8)]
        public string BatchCommands { get; set; }

        [DataMember]
        [ProtoMember(9)]
        public bool UseBatchCommandsBeforeStop { get; set; }

        [DataMember]
        [ProtoMember(10)]
        public string BatchCommandsBeforeStop { get; set; }

        [DataMember]
        [ProtoMember(11)]
        public bool UseBatchCommandsAfterStop { get; set; }

        [DataMember]
        [ProtoMember(12)]
        public string BatchCommandsAfterStop { get; set; }

        /// <summary>
        /// These profit settings have no DataMember or ProtoMember, so data-contract and protobuf
        /// serialization skip them. Having no XmlIgnore, they still take part in XML serialization.
        /// MapCopyTo copies them in both of its modes.
        /// </summary>
        public string ProfitCommandLineParams { get; set; }

        public bool ProfitUseCustomExecutable { get; set; }
        public string ProfitCustomExecutable { get; set; }
        public BatchCommands ProfitCustomBatchCommands { get; set; }

        [DataMember]
        [ProtoMember(13)]
        public StringPairList SettingValues { get; set; }

        [DataMember]
        [ProtoMember(14)]
        public MinerWindowMode WindowMode { get; set; }

        [DataMember]
        [ProtoMember(15)]
        public MinerProcessPriority ProcessPriority { get; set; }

        [DataMember]
        [ProtoMember(16)]
        public string ProcessAffinity { get; set; }

        [DataMember]
        [ProtoMember(17)]
        public bool CleanBinFiles { get; set; }

        [DataMember]
        [ProtoMember(18)]
        public bool UseOverrideConfig { get; set; }

        [DataMember]
        [ProtoMember(19)]
        public string OverrideConfigFile { get; set; }

        [DataMember]
        [ProtoMember(20)]
        public bool UseOverrideExcavatorConfig { get; set; }

        [DataMember]
        [ProtoMember(21)]
        public string OverrideExcavatorConfig { get; set; }

        /// <summary>
        /// Copied element by element through CloneHelper into the target's existing list, not by
        /// assigning the list reference.
        /// </summary>
        [DataMember]
        [ProtoMember(24)]
        public List<MinerConfigFileSettings> MinerConfigFileSettings { get; set; }

        /// <summary>
        /// Used as a one-based offset for the API port. Instance 1 gets the default port, and
        /// instance 3 gets the default plus two.
        /// </summary>
        [DataMember]
        [ProtoMember(25)]
        public int InstanceId { get; set; }

        [DataMember]
        [ProtoMember(26)]
        public bool Autostart { get; set; }

        [DataMember]
        [ProtoMember(27)]
        public int AutostartDelay { get; set; }

        [DataMember]
        [ProtoMember(28)]
        public MinerEngineSettings EngineSettings { get; set; }

        /// <summary>
        /// The engine type is kept inside EngineSettings rather than in a separate field. The
        /// setter creates EngineSettings when it is null, which happens when MapCopyTo copied a
        /// null source value.
        /// </summary>
        [DataMember]
        [ProtoMember(29)]
        public override string EngineType
        {
            get
            {
                return EngineSettings.Type;
            }

            set
            {
                if (EngineSettings == null)
                {
                    EngineSettings = new MinerEngineSettings();
                }

                EngineSettings.Type = value;
            }
        }

        /// <summary>
        /// Forwards to EngineSettings like EngineType, with the same creation when the settings are
        /// null. Unlike EngineType, it has no DataMember of its own.
        /// </summary>
        public override string DualAlgorithm
        {
            get
            {
                return EngineSettings.DualAlgorithm;
            }

            set
            {
                if (EngineSettings == null)
                {
                    EngineSettings = new MinerEngineSettings();
                }

                EngineSettings.DualAlgorithm = value;
            }
        }

        /// <summary>
        /// Initialize sets it to true. MapCopyTo does not copy it, so a clone starts in the
        /// manual-stop state.
        /// </summary>
        [XmlIgnore]
        public bool IsManualStop { get; set; }

        /// <summary>
        /// GetEnabledFeatures compares this with the current UTC time to offer Stop once the
        /// Starting state has lasted more than 60 seconds.
        /// </summary>
        public DateTime StartedUtc { get; set; }

        [XmlIgnore]
        public DateTime LastProfitSwitchRestartUtc { get; set; }

        /// <summary>
        /// Ordered indices into LimitedVirtualPoolList, most recently prioritized first.
        /// LimitedPrioritize pushes an index to the front, and GetLimitedPriorities prunes indices
        /// that no longer fit the virtual list.
        /// </summary>
        public List<int> LimitedPoolPrioritizeList { get; set; }
        public List<SinglePool> LimitedVirtualPoolList { get; set; }

        /// <summary>
        /// Switches how UpdateLinkedObjects builds Pool, which commands are offered, and whether
        /// the Profit or plain clocking-profile fields are read and written.
        /// </summary>
        [DataMember]
        [ProtoMember(31)]
        public bool IsProfitMiner { get; set; }

        /// <summary>
        /// Pool IDs that UpdateLinkedObjects wraps, in list order, into a synthetic group pool used
        /// when IsProfitMiner is set.
        /// </summary>
        [DataMember]
        [ProtoMember(32)]
        public List<int> PoolProfitList { get; set; }

        [DataMember]
        [ProtoMember(33)]
        public StringPairList PredefinedPoolWorkerList { get; set; }

        public List<PredefinedCustomWorker> CustomWorkerList { get; set; }

        [DataMember]
        [ProtoMember(34)]
        public bool UseCustomPoolWorker { get; set; }

        [DataMember]
        [ProtoMember(35)]
        public string CustomPoolWorker { get; set; }

        [DataMember]
        [ProtoMember(36)]
        public string CustomPoolWallet { get; set; }

        [DataMember]
        [ProtoMember(37)]
        public bool UseStartClockingProfile { get; set; }

        [DataMember]
        [ProtoMember(38)]
        public int StartClockingProfile { get; set; }

        [DataMember]
        [ProtoMember(39)]
        public Clocking.ClockingProfileType StartClockingProfileType { get; set; }

        [DataMember]
        [ProtoMember(40)]
        public bool UseStopClockingProfile { get; set; }

        [DataMember]
        [ProtoMember(41)]
        public int StopClockingProfile { get; set; }

        [DataMember]
        [ProtoMember(42)]
        public Clocking.ClockingProfileType StopClockingProfileType { get; set; }

        [DataMember]
        [ProtoMember(43)]
        public GPU.MinerGpuSelectionType GpuSelectionType { get; set; }

        [DataMember]
        [ProtoMember(44)]
        public List<int> GpuSelectionList { get; set; }

        [DataMember]
        [ProtoMember(45)]
        public bool IsGenericWithMonitoring { get; set; }

        [DataMember]
        [ProtoMember(46)]
        public bool BatchCommandsAsAdmin { get; set; }

        [DataMember]
        [ProtoMember(47)]
        public bool UseGpuMapping { get; set; }

        [DataMember]
        [ProtoMember(48)]
        public List<int> GpuOrderList { get; set; }

        [DataMember]
        [ProtoMember(49)]
        public bool RunAsAdmin { get; set; }

        [DataMember]
        [ProtoMember(50)]
        public bool UseDelayClockingProfile { get; set; }

        [DataMember]
        [ProtoMember(51)]
        public int DelayClockingProfile { get; set; }

        [DataMember]
        [ProtoMember(52)]
        public Clocking.ClockingProfileType DelayClockingProfileType { get; set; }

        [DataMember]
        [ProtoMember(53)]
        public bool UseOverrideCustomProfitWorker { get; set; }

        [DataMember]
        [ProtoMember(54)]
        public StringPairList OverrideCustomProfitWorkerList { get; set; }

        /// <summary>
        /// Looked up only among single pools, whichever PoolType the primary pool uses.
        /// </summary>
        [DataMember]
        [ProtoMember(55)]
        public int SecondaryPoolId { get; set; }

        /// <summary>
        /// Template flags. HasTemplateCommandLine and HasTemplateClockingProfile decide whether
        /// MapCopyTo in template mode carries the command line and the nine clocking fields.
        /// HasTemplateWorkerSuffix governs the worker suffix in CopyFromTemplate and
        /// CopyToTemplate.
        /// </summary>
        public bool IsTemplate { get; set; }
        public string CurrentTemplate { get; set; }
        public bool HasTemplateWorkerSuffix { get; set; }
        public bool HasTemplateCommandLine { get; set; }
        public bool HasTemplateClockingProfile { get; set; }

        /// <summary>
        /// Runtime lists that AddPoolWorker and ResetPoolWorkerAndGpuSelection fill and reset.
        /// MapCopyTo does not copy them.
        /// </summary>
        public List<PoolWorkerSelection> RunningWorkerList { get; set; }
        public List<int> RunningGpuList { get; set; }

        /// <summary>
        /// Profit-mode counterparts of the start, delay and stop clocking profiles. The
        /// configurable clocking-profile methods use these instead of the plain fields when
        /// IsProfitMiner is set.
        /// </summary>
        public bool ProfitUseStartClockingProfile { get; set; }
        public int ProfitStartClockingProfile { get; set; }
        public Clocking.ClockingProfileType ProfitStartClockingProfileType { get; set; }

        public bool ProfitUseDelayClockingProfile { get; set; }
        public int ProfitDelayClockingProfile { get; set; }
        public Clocking.ClockingProfileType ProfitDelayClockingProfileType { get; set; }

        public bool ProfitUseStopClockingProfile { get; set; }
        public int ProfitStopClockingProfile { get; set; }
        public Clocking.ClockingProfileType ProfitStopClockingProfileType { get; set; }

        /// <summary>
        /// Initialize sets it to 1, and MapCopyTo copies it in both modes.
        /// </summary>
        public int ExpectedDeviceCount { get; set; }
        public List<MinerRecentGpu> RecentGpuList { get; set; }

        /// <summary>
        /// Follows the host: true when no host is linked, otherwise Host.Enabled. Assigning a value
        /// has no effect, so enabling and disabling go through the host.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                return Host == null ? true : Host.Enabled;
            }

            set
            {
            }
        }

        /// <summary>
        /// Sets the defaults shared by both constructors: the Managed type, console window mode,
        /// normal priority, manual-stop state, bin-file cleaning, one expected device, template
        /// command line and clocking profiles on, and empty containers throughout.
        /// </summary>
        private void Initialize()
        {
            this.Type = MinerType.Managed;

            this.WindowMode = MinerWindowMode.ConsoleFormat;
            this.ProcessPriority = MinerProcessPriority.Normal;

            // Default environment block written as NAME=VALUE lines, each ending with
            // Environment.NewLine.
            EnvironmentVars = "GPU_SINGLE_ALLOC_PERCENT=100" + Environment.NewLine + "GPU_MAX_ALLOC_PERCENT=100" + Environment.NewLine + "GPU_MAX_HEAP_SIZE=100" + Environment.NewLine + "GPU_MAX_ALLOC_PERCENT=100" + Environment.NewLine + "GPU_ENABLE_LARGE_ALLOCATION=1" + Environment.NewLine;

            this.SettingValues = new StringPairList();
            this.EngineSettings = new MinerEngineSettings();
            this.IsManualStop = true;
            this.CleanBinFiles = true;
            LimitedPoolPrioritizeList = new List<int>();
            LimitedVirtualPoolList = new List<SinglePool>();
            GpuOrderList = new List<int>();
            this.PoolProfitList = new List<int>();
            this.PredefinedPoolWorkerList = new StringPairList();
            this.ProfitCustomBatchCommands = new BatchCommands();
            this.GpuSelectionList = new List<int>();
            // HasTemplateWorkerSuffix is left false, so by default a template carries the command
            // line and clocking profiles but not the worker suffix.
            this.HasTemplateCommandLine = true;
            this.HasTemplateClockingProfile = true;
            this.MinerConfigFileSettings = new List<MinerConfigFileSettings>();
            this.CustomWorkerList = new List<PredefinedCustomWorker>();
            this.RunningWorkerList = new List<PoolWorkerSelection>();
            this.RunningGpuList = new List<int>();
            this.ExpectedDeviceCount = 1;
            RecentGpuList = new List<MinerRecentGpu>();
            OverrideCustomProfitWorkerList = new StringPairList();
        }

        /// <summary>
        /// Goes through the copy constructor. MapCopyTo leaves Host, Pool and SecondaryPool unset
        /// on the copy, so they stay null until its links are resolved.
        /// </summary>
        public ManagedMiner Clone()
        {
            var copy = new ManagedMiner(this);
            return copy;
        }

        /// <summary>
        /// Gives the clone this instance's collections provider, so its pool and host IDs resolve
        /// against the same collections.
        /// </summary>
        public ManagedMiner CloneAndUpdateLinkedObjects()
        {
            var copy = Clone();
            copy.SetCollectionsProvider(CollectionsProvider);
            return copy;
        }

        /// <summary>
        /// Runs the base copy first for inherited members, then MapCopyTo with withoutSystem false,
        /// so HostId and RecentGpuList also come back from an edited clone.
        /// </summary>
        public void CopyFromClone(ManagedMiner clone)
        {
            base.CopyFromClone(clone);

            MapCopyTo(clone, this, false);
        }

        /// <summary>
        /// withoutSystem true is the template path. HostId and RecentGpuList stay untouched, and
        /// CommandLineParams and the nine plain clocking fields come across only when the source's
        /// HasTemplateCommandLine or HasTemplateClockingProfile is set. For example, if the source
        /// has HasTemplateClockingProfile false, the target's start, delay and stop profiles stay
        /// as they were.
        /// </summary>
        private void MapCopyTo(ManagedMiner source, ManagedMiner target, bool withoutSystem)
        {
            if (!withoutSystem)
            {
                target.HostId = source.HostId;
            }

            target.PoolType = source.PoolType;
            target.PoolId = source.PoolId;
            target.EnvironmentVars = source.EnvironmentVars;

            // Checks the source flag, not the target flag. The flags themselves are copied further
            // down, so the order of these steps does not affect this test.
            if (!withoutSystem || source.HasTemplateCommandLine)
            {
                target.CommandLineParams = source.CommandLineParams;
            }

            target.ProfitCommandLineParams = source.ProfitCommandLineParams;
            target.ProfitUseCustomExecutable = source.ProfitUseCustomExecutable;
            target.ProfitCustomExecutable = source.ProfitCustomExecutable;
            target.ProfitCustomBatchCommands = source.ProfitCustomBatchCommands;
            target.ProfitUseStartClockingProfile = source.ProfitUseStartClockingProfile;
            target.ProfitStartClockingProfile = source.ProfitStartClockingProfile;
            target.ProfitStartClockingProfileType = source.ProfitStartClockingProfileType;
            target.ProfitUseDelayClockingProfile = source.ProfitUseDelayClockingProfile;
            target.ProfitDelayClockingProfile = source.ProfitDelayClockingProfile;
            target.ProfitDelayClockingProfileType = source.ProfitDelayClockingProfileType;
            target.ProfitUseStopClockingProfile = source.ProfitUseStopClockingProfile;
            target.ProfitStopClockingProfile = source.ProfitStopClockingProfile;
            target.ProfitStopClockingProfileType = source.ProfitStopClockingProfileType;
            target.WindowMode = source.WindowMode;
            target.ProcessPriority = source.ProcessPriority;
            target.ProcessAffinity = source.ProcessAffinity;
            target.Autostart = source.Autostart;
            target.AutostartDelay = source.AutostartDelay;
            // A null source value gives a null target value, so the target's pair lists or
            // EngineSettings can end up null after copying.
            target.SettingValues = source.SettingValues?.Clone();
            target.EngineSettings = source.EngineSettings?.Clone();
            target.CleanBinFiles = source.CleanBinFiles;
            target.UseOverrideConfig = source.UseOverrideConfig;
            target.OverrideConfigFile = source.OverrideConfigFile;
            target.UseOverrideExcavatorConfig = source.UseOverrideExcavatorConfig;
            target.OverrideExcavatorConfig = source.OverrideExcavatorConfig;
            // Passes the target's own list rather than assigning a new one. Initialize allocates
            // these lists for every instance created through a constructor.
            CloneHelper.CopyFromBasicList(source.MinerConfigFileSettings, target.MinerConfigFileSettings);
            target.UseBatchCommands = source.UseBatchCommands;
            target.BatchCommands = source.BatchCommands;
            target.UseBatchCommandsBeforeStop = source.UseBatchCommandsBeforeStop;
            target.BatchCommandsBeforeStop = source.BatchCommandsBeforeStop;
            target.UseBatchCommandsAfterStop = source.UseBatchCommandsAfterStop;
            target.BatchCommandsAfterStop = source.BatchCommandsAfterStop;
            target.BatchCommandsAsAdmin = source.BatchCommandsAsAdmin;
            target.IsProfitMiner = source.IsProfitMiner;
            CloneHelper.CopyFromPrimitiveList(source.PoolProfitList, target.PoolProfitList);
            target.PredefinedPoolWorkerList = source.PredefinedPoolWorkerList?.Clone();
            target.OverrideCustomProfitWorkerList = source.OverrideCustomProfitWorkerList?.Clone();
            target.UseOverrideCustomProfitWorker = source.UseOverrideCustomProfitWorker;

            // IsTemplate is copied as well, which is why CopyFromTemplate and CopyToTemplate set
            // it again after calling this method.
            target.IsTemplate = source.IsTemplate;
            target.CurrentTemplate = source.CurrentTemplate;
            target.HasTemplateWorkerSuffix = source.HasTemplateWorkerSuffix;
            target.HasTemplateCommandLine = source.HasTemplateCommandLine;
            target.HasTemplateClockingProfile = source.HasTemplateClockingProfile;
            if (!withoutSystem || source.HasTemplateClockingProfile)
            {
                target.UseStartClockingProfile = source.UseStartClockingProfile;
                target.StartClockingProfile = source.StartClockingProfile;
                target.StartClockingProfileType = source.StartClockingProfileType;
                target.UseDelayClockingProfile = source.UseDelayClockingProfile;
                target.DelayClockingProfile = source.DelayClockingProfile;
                target.DelayClockingProfileType = source.DelayClockingProfileType;
                target.UseStopClockingProfile = source.UseStopClockingProfile;
                target.StopClockingProfile = source.StopClockingProfile;
                target.StopClockingProfileType = source.StopClockingProfileType;
            }

            CloneHelper.CopyFromBasicList(source.CustomWorkerList, target.CustomWorkerList);
            target.UseCustomPoolWorker = source.UseCustomPoolWorker;
            target.CustomPoolWorker = source.CustomPoolWorker;
            target.CustomPoolWallet = source.CustomPoolWallet;
            target.GpuSelectionType = source.GpuSelectionType;
            CloneHelper.CopyFromPrimitiveList(source.GpuSelectionList, target.GpuSelectionList);
            target.UseGpuMapping = source.UseGpuMapping;
            CloneHelper.CopyFromPrimitiveList(source.GpuOrderList, target.GpuOrderList);
            target.IsGenericWithMonitoring = source.IsGenericWithMonitoring;
            target.RunAsAdmin = source.RunAsAdmin;
            target.ExpectedDeviceCount = source.ExpectedDeviceCount;
            target.SecondaryPoolId = source.SecondaryPoolId;

            // Recent GPU history belongs to the physical host, so the template path does not copy
            // it.
            if (!withoutSystem)
            {
                CloneHelper.CopyFromBasicList(source.RecentGpuList, target.RecentGpuList);
            }
        }

        /// <summary>
        /// Copies only the running configuration: the command line, engine settings, profit pool
        /// list and flag, the plain clocking profiles and the batch commands. It leaves pool, host
        /// and GPU settings alone. from.PoolProfitList must be non-null, because new
        /// List&lt;int&gt;(null) throws ArgumentNullException.
        /// </summary>
        public void InjectProperties(ManagedMiner from)
        {
            CommandLineParams = from.CommandLineParams;
            EngineSettings = from.EngineSettings?.Clone();
            PoolProfitList = new List<int>(from.PoolProfitList);
            IsProfitMiner = from.IsProfitMiner;
            UseStartClockingProfile = from.UseStartClockingProfile;
            StartClockingProfile = from.StartClockingProfile;
            StartClockingProfileType = from.StartClockingProfileType;
            UseDelayClockingProfile = from.UseDelayClockingProfile;
            DelayClockingProfile = from.DelayClockingProfile;
            DelayClockingProfileType = from.DelayClockingProfileType;
            UseStopClockingProfile = from.UseStopClockingProfile;
            StopClockingProfile = from.StopClockingProfile;
            StopClockingProfileType = from.StopClockingProfileType;
            UseBatchCommands = from.UseBatchCommands;
            BatchCommands = from.BatchCommands;
            UseBatchCommandsBeforeStop = from.UseBatchCommandsBeforeStop;
            BatchCommandsBeforeStop = from.BatchCommandsBeforeStop;
            UseBatchCommandsAfterStop = from.UseBatchCommandsAfterStop;
            BatchCommandsAfterStop = from.BatchCommandsAfterStop;
            BatchCommandsAsAdmin = from.BatchCommandsAsAdmin;
        }

        /// <summary>
        /// Applies a template while keeping the host and recent GPUs. The status query interval
        /// always follows the template, and the worker suffix follows it only when the template
        /// sets HasTemplateWorkerSuffix. IsTemplate is cleared afterwards because MapCopyTo has
        /// just copied the template's true value.
        /// </summary>
        public void CopyFromTemplate(ManagedMiner template)
        {
            MapCopyTo(template, this, true);

            StatusQueryInterval = template.StatusQueryInterval;
            if (template.HasTemplateWorkerSuffix)
            {
                UseWorkerSuffix = template.UseWorkerSuffix;
                WorkerSuffix = template.WorkerSuffix;
            }

            IsTemplate = false;
        }

        /// <summary>
        /// The HasTemplateWorkerSuffix test runs after MapCopyTo has written this miner's flag into
        /// the template, so it effectively reads this miner's flag. forceCopyWorker copies the
        /// suffix regardless of the flag. IsTemplate is set at the end because MapCopyTo copied
        /// this miner's false value.
        /// </summary>
        public void CopyToTemplate(ManagedMiner template, bool forceCopyWorker)
        {
            MapCopyTo(this, template, true);

            template.StatusQueryInterval = StatusQueryInterval;

            if (template.HasTemplateWorkerSuffix || forceCopyWorker)
            {
                template.UseWorkerSuffix = UseWorkerSuffix;
                template.WorkerSuffix = WorkerSuffix;
            }

            template.IsTemplate = true;
        }

        /// <summary>
        /// An explicit Description wins. Otherwise the host description is used with its port part
        /// removed by NetHelper.
        /// </summary>
        public override string GetDescription()
        {
            if (!string.IsNullOrEmpty(Description))
            {
                return Description;
            }

            return NetHelper.RemovePortPart(GetHostDescription());
        }

        /// <summary>
        /// "Profit Pool" appears only for a profit miner whose Pool was not built, for example
        /// because no collections provider was set. A non-profit miner with no pool gives an empty
        /// string.
        /// </summary>
        public string GetStaticPoolDescription(bool includeCoinInfo = true)
        {
            if (Pool != null)
            {
                return Pool.GetDescription(includeCoinInfo, true, false);
            }
            else if (IsProfitMiner)
            {
                return "Profit Pool";
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns an empty string, not null, when no host is linked.
        /// </summary>
        public override string GetHostDescription()
        {
            var result = string.Empty;
            if (Host != null)
            {
                result = Host.GetDescription();
            }

            return result;
        }

        public override string ToString()
        {
            return "ID: " + ID.ToString() + ", Description: " + GetDescription() + ", IsRemote: ";
        }

        /// <summary>
        /// Only a remote host whose version state reports an available update offers Upgrade; local
        /// hosts never do.
        /// </summary>
        private bool IsRemoteUpgrade
        {
            get
            {
                return Host != null && !Host.IsLocal && Host.VersionState == VersionState.UpdateAvailable;
            }
        }

        /// <summary>
        /// Starts from commands that are always enabled. State-dependent commands are added only
        /// while ControlState exists and has no pending command. The whole set is then replaced
        /// when the host is missing or a remote service is not running, and host enable and disable
        /// come last. Because they come after the replacement, the host commands survive it.
        /// </summary>
        public override MinerFeatureWrapper GetEnabledFeatures()
        {
            MinerCommandType commands =
                MinerCommandType.Reboot |
                MinerCommandType.Properties |
                MinerCommandType.ViewDetails |
                MinerCommandType.EditProfitProfile |
                MinerCommandType.BulkEdit |
                MinerCommandType.Tags |
                MinerCommandType.MiningHistory |
                MinerCommandType.ClockingProfile |
                MinerCommandType.OpenSupport;

            // While a command is pending, Stop, Start, Remove, PoolSwitch, the conversions and
            // ChangeTemplate are all withheld until the pending command finishes.
            if (ControlState != null && !ControlState.PendingCommand)
            {
                if (ControlState.State == MinerState.Executing)
                {
                    commands |= MinerCommandType.Stop | MinerCommandType.Restart;
                }

                // Profit miners choose pools themselves, so manual pool switching is offered only
                // to executing non-profit miners.
                if (ControlState.State == MinerState.Executing && !IsProfitMiner)
                {
                    commands |= MinerCommandType.PoolSwitch;
                }

                // Removal, start and conversion need the miner stopped, or in Undefined state.
                // Exactly one conversion direction is offered, decided by IsProfitMiner.
                if (ControlState.State == MinerState.Stopped || ControlState.State == MinerState.Undefined)
                {
                    commands |= MinerCommandType.Remove | MinerCommandType.Start | MinerCommandType.Diagnostics | MinerCommandType.Help;

                    if (IsProfitMiner)
                    {
                        commands |= MinerCommandType.ConvertToManaged;
                    }
                    else
                    {
                        commands |= MinerCommandType.ConvertToProfit;
                    }
                }

                if (IsRemoteUpgrade)
                {
                    commands |= MinerCommandType.Upgrade;
                }

                if (!IsProfitMiner)
                {
                    commands |= MinerCommandType.ChangeTemplate;
                }
            }

            // Lets a stuck start be cancelled. For example, if StartedUtc was 90 seconds ago, then
            // 90 > 60 and Stop is added. This check does not depend on PendingCommand.
            if (ControlState != null && ControlState.State == MinerState.Starting)
            {
                if ((DateTime.UtcNow - StartedUtc).TotalSeconds > 60)
                {
                    commands |= MinerCommandType.Stop;
                }
            }

            // SaveHashrate needs a valid status update. DefineCoin also requires that the assumed
            // pool is not predefined, and a null PrimaryAssumePool counts as not predefined
            // because the comparison is with true.
            if (ValidateStatusUpdate(false))
            {
                commands |= MinerCommandType.SaveHashrate;

                if (PrimaryAssumePool?.IsPredefined != true)
                {
                    commands |= MinerCommandType.DefineCoin;
                }
            }

            // Assigns rather than ORs, so everything above is dropped, including Start, Stop,
            // Reboot, ViewDetails and SaveHashrate. Remove is added even if the miner had been
            // running, because the miner cannot be reached.
            if (Host == null || (Host != null && !Host.IsLocal && Host.ServiceStatus != null && Host.ServiceStatus.State != ServiceState.Running))
            {
                commands = MinerCommandType.Remove | MinerCommandType.Properties | MinerCommandType.EditProfitProfile | MinerCommandType.BulkEdit | MinerCommandType.Tags | MinerCommandType.MiningHistory | MinerCommandType.ClockingProfile | MinerCommandType.OpenSupport;

            }

            // A local host that is enabled gets neither command, so a local host cannot be
            // disabled from a miner.
            if (Host != null && !Host.Enabled)
            {
                commands |= MinerCommandType.EnableHost;
            }
            else if (Host != null && Host.Enabled && !Host.IsLocal)
            {
                commands |= MinerCommandType.DisableHost;
            }

            return new MinerFeatureWrapper(commands);
        }

        /// <summary>
        /// Visibility does not depend on the miner's state. Only Upgrade depends on the remote
        /// host's version, and exactly one of the two conversion commands is shown.
        /// </summary>
        public override MinerFeatureWrapper GetVisibleFeatures()
        {
            MinerCommandType commands =
                MinerCommandType.Remove |
                MinerCommandType.Start |
                MinerCommandType.Stop |
                MinerCommandType.Restart |
                MinerCommandType.Reboot |
                MinerCommandType.PoolSwitch |
                MinerCommandType.Properties |
                MinerCommandType.Diagnostics |
                MinerCommandType.Help |
                MinerCommandType.ViewDetails |
                MinerCommandType.DefineCoin |
                MinerCommandType.SaveHashrate |
                MinerCommandType.EditProfitProfile |
                MinerCommandType.BulkEdit |
                MinerCommandType.EnableHost |
                MinerCommandType.DisableHost |
                MinerCommandType.Tags |
                MinerCommandType.MiningHistory |
                MinerCommandType.ClockingProfile |
                MinerCommandType.OpenSupport |
                MinerCommandType.ChangeTemplate;

            if (IsRemoteUpgrade)
            {
                commands |= MinerCommandType.Upgrade;
            }

            if (IsProfitMiner)
            {
                commands |= MinerCommandType.ConvertToManaged;
            }
            else
            {
                commands |= MinerCommandType.ConvertToProfit;
            }

            return new MinerFeatureWrapper(commands);
        }

        /// <summary>
        /// Fixed set for multiple selection. Both conversions and Upgrade are included without
        /// conditions, whatever the individual miners allow.
        /// </summary>
        public override MinerFeatureWrapper GetMultiFeatures()
        {
            MinerCommandType commands =
                MinerCommandType.Remove |
                MinerCommandType.Start |
                MinerCommandType.Stop |
                MinerCommandType.Restart |
                MinerCommandType.Reboot |
                MinerCommandType.PoolSwitch |
                MinerCommandType.Upgrade |
                MinerCommandType.ConvertToManaged |
                MinerCommandType.ConvertToProfit |
                MinerCommandType.BulkEdit |
                MinerCommandType.EnableHost |
                MinerCommandType.DisableHost |
                MinerCommandType.Tags |
                MinerCommandType.MiningHistory |
                MinerCommandType.ChangeTemplate;

            return new MinerFeatureWrapper(commands);
        }

        /// <summary>
        /// Profit miners get None. Otherwise PrioritizePool needs IsPrivileged or a non-classic
        /// miner, and SwitchToSingle needs a classic one. So a classic, non-privileged miner gets
        /// only SwitchToSingle, and a classic, privileged miner gets both.
        /// </summary>
        public override PoolCommandType GetPoolFeatures()
        {
            PoolCommandType result = PoolCommandType.None;

            if (IsProfitMiner == false)
            {
                if (IsPrivileged || !IsClassic)
                {
                    result |= PoolCommandType.PrioritizePool;
                }

                if (IsClassic)
                {
                    result |= PoolCommandType.SwitchToSingle;
                }
            }

            return result;
        }

        /// <summary>
        /// Clears both pool links first, so a failed lookup never leaves a stale pool in place.
        /// Returns true only when a primary pool was resolved. Without a collections provider, the
        /// result is false but the cached description is still refreshed.
        /// </summary>
        public override bool UpdateLinkedObjects()
        {
            Pool = null;
            SecondaryPool = null;

            if (this.CollectionsProvider != null)
            {
                if (IsProfitMiner)
                {
                    // Builds a group pool from PoolProfitList and passes each ID with its position
                    // as the second argument. For example, [7, 3] gives the mappings (7, 0, 0) and
                    // (3, 1, 0). PoolType is forced to Group, and that value is what later
                    // serialization stores.
                    var gp = new GroupPool();
                    gp.SetCollectionsProvider(CollectionsProvider);
                    gp.Description = Loc.GetString("ID_599");
                    gp.PoolMapList = new List<PoolMapping>();
                    foreach (var id in PoolProfitList)
                    {
                        gp.PoolMapList.Add(new PoolMapping(id, gp.PoolMapList.Count, 0));
                    }

                    Pool = gp;
                    this.PoolType = PoolType.Group;
                }
                else
                {
                    // When the matching list is null or no pool has the ID, Pool stays null, since
                    // List.Find returns null for reference types when nothing matches.
                    if (CollectionsProvider.SinglePoolList != null && this.PoolType == PoolType.Single)
                    {
                        Pool = CollectionsProvider.GetSinglePool(PoolId);
                    }
                    else if (CollectionsProvider.GroupPoolList != null && this.PoolType == PoolType.Group)
                    {
                        Pool = CollectionsProvider.GroupPoolList.Find(groupPool => groupPool.ID == this.PoolId);
                    }

                    if (CollectionsProvider.SinglePoolList != null)
                    {
                        SecondaryPool = CollectionsProvider.GetSinglePool(SecondaryPoolId);
                    }
                }

                // Host is resolved in both modes. CloudConnected becomes false when no host is
                // found, and RemoteProxyHost is looked up only for positive IDs.
                Host = this.CollectionsProvider.GetCurrentHost(HostId);

                this.CloudConnected = Host?.IsCloudConnected() == true;
                this.RemoteProxyHost = RemoteProxyHostId > 0 ? this.CollectionsProvider.GetCurrentHost(RemoteProxyHostId) : null;
            }

            // Runs after Host is set, so the cached text can fall back to the freshly linked
            // host's description.
            cachedDescription = GetDescription();

            return Pool != null;
        }

        /// <summary>
        /// The linked pool's coin wins unless the assumed coin is marked IsAny. Otherwise the
        /// method falls back to the assumed coin, then to CoinBase.None. For example, an IsAny
        /// assumed coin with a linked pool returns the assumed coin, and no assumed coin and no
        /// pool returns None.
        /// </summary>
        public override CoinBase GetCurrentCoinIdentifier()
        {
            if (PrimaryAssumeCoin == null || !PrimaryAssumeCoin.IsAny)
            {
                if (Pool != null)
                {
                    return Pool.Coin;
                }
            }

            if (PrimaryAssumeCoin != null)
            {
                return PrimaryAssumeCoin;
            }

            return CoinBase.None;
        }

        /// <summary>
        /// If the default API port were 4000, InstanceId 2 would give 4001. InstanceId 0 would give
        /// one below the default.
        /// </summary>
        public int GetPortForInstance()
        {
            return DefaultApiPortNumber + InstanceId - 1;
        }

        /// <summary>
        /// A local host is reached through the loopback address. A remote hostname has any port
        /// part removed before the instance port is appended.
        /// </summary>
        public override string GetHostnameForApi()
        {
            if (Host != null)
            {
                return NetHelper.RemovePortPart(Host.IsLocal ? "127.0.0.1" : Host.Hostname) + ":" + GetPortForInstance().ToString();
            }

            return null;
        }

        /// <summary>
        /// Falls back to the literal "Not specified" text when no engine settings are present.
        /// </summary>
        public override string GetAlgorithm()
        {
            if (EngineSettings != null)
            {
                return EngineSettings.Algorithm;
            }

            return "Not specified";
        }

        /// <summary>
        /// Never returns null; without a linked pool it returns a new empty list.
        /// </summary>
        public List<SinglePool> GetConfiguredPools()
        {
            if (Pool != null)
            {
                return Pool.GetAll();
            }
            else
            {
                return new List<SinglePool>();
            }
        }

        /// <summary>
        /// Pool must be linked before calling. For non-classic miners, the first prioritized index
        /// picks from the priority-ordered pools if it is in range. For example, [2] with three
        /// pools returns pools[2], while [5] with three pools falls back to pools[0]. An empty pool
        /// list gives null.
        /// </summary>
        public SinglePool GetAsSinglePoolLimited()
        {
            var pools = Pool.GetAllPoolsByPriority();
            if (!IsClassic && LimitedPoolPrioritizeList.Count > 0 && pools.Count > LimitedPoolPrioritizeList[0])
            {
                return pools[LimitedPoolPrioritizeList[0]];
            }

            if (pools.Count > 0)
            {
                return pools[0];
            }

            return null;
        }

        public string GetPoolSuffixBase()
        {
            return null;
        }

        /// <summary>
        /// Removing the earlier occurrence keeps each index in the list once. For example, [1, 3]
        /// followed by prioritizing 3 gives [3, 1].
        /// </summary>
        public void LimitedPrioritize(int runtimePoolId)
        {
            if (LimitedPoolPrioritizeList.Contains(runtimePoolId))
            {
                LimitedPoolPrioritizeList.Remove(runtimePoolId);
            }

            LimitedPoolPrioritizeList.Insert(0, runtimePoolId);
        }

        /// <summary>
        /// Returns a full ordering of LimitedVirtualPoolList indices: the valid prioritized ones
        /// first, in list order, then the rest in ascending order. For example, [4, 1] with three
        /// virtual pools returns [1, 0, 2] and leaves the stored list as [1].
        /// </summary>
        public List<int> GetLimitedPriorities()
        {
            var toRemove = new List<int>();
            var result = new List<int>();

            foreach (var priority in LimitedPoolPrioritizeList)
            {
                if (LimitedVirtualPoolList.Count > priority)
                {
                    result.Add(priority);
                }
                else
                {
                    toRemove.Add(priority);
                }
            }

            if (toRemove.Count > 0)
            {
                // Pruning happens after the loop, because changing a List<T> during foreach throws
                // InvalidOperationException.
                LimitedPoolPrioritizeList.RemoveAll(item => toRemove.Contains(item));
            }

            for (var i = 0; i < LimitedVirtualPoolList.Count; i++)
            {
                if (!result.Contains(i))
                {
                    result.Add(i);
                }
            }

            return result;
        }

        public override string PrepareLog()
        {
            // Logs only whether the host has a non-empty password, never the password text.
            var password = !string.IsNullOrEmpty(Host?.PlainPassword);

            var logText = "\r\nIsProfitMiner=" + IsProfitMiner.ToString() + "\r\nIsManualStop=" + IsManualStop.ToString() + "\r\nAutostart=" + Autostart.ToString() + "\r\nRunAsAdmin=" + RunAsAdmin.ToString() + "\r\nPasswordExists=" + password.ToString();

            if (EngineSettings != null)
            {
                logText += "\r\nEngineSettings=" + EngineSettings.AsString();
            }

            return base.PrepareLog() + logText;
        }

        public override bool IsManagedProfitMiner()
        {
            return IsProfitMiner;
        }

        /// <summary>
        /// True only when GPU mapping is enabled and the latest system status reports at least one
        /// GPU.
        /// </summary>
        public bool IsValidGpuMapping()
        {
            if (UseGpuMapping)
            {
                if (this.StatusUpdate.SystemStatus?.GpuStatusList != null)
                {
                    return this.StatusUpdate.SystemStatus.GpuStatusList.Count > 0;
                }
            }

            return false;
        }

        /// <summary>
        /// Maps a miner device index to a system GPU index through GpuOrderList, where a missing
        /// entry or -1 means the same index. For example, with [2, 0], deviceId 0 reads GPU status
        /// 2, and deviceId 5 reads status 5 if it exists. Returns null when mapping is invalid or
        /// the index is out of range.
        /// </summary>
        public GpuStatus GetSystemGpuStatus(int deviceId)
        {
            GpuStatus result = null;
            if (IsValidGpuMapping())
            {
                var gpu = -1;
                if (GpuOrderList.Count > deviceId)
                {
                    gpu = GpuOrderList[deviceId];
                }

                if (gpu == -1 && this.StatusUpdate.SystemStatus.GpuStatusList.Count > deviceId)
                {
                    result = this.StatusUpdate.SystemStatus.GpuStatusList[deviceId];
                }
                else if (this.StatusUpdate.SystemStatus.GpuStatusList.Count > gpu && gpu != -1)
                {
                    result = this.StatusUpdate.SystemStatus.GpuStatusList[gpu];
                }
            }

            return result;
        }

        /// <summary>
        /// A SelectedList type with an empty or null list counts as no specific selection.
        /// </summary>
        public bool HasSpecificGpuSelection()
        {
            return this.GpuSelectionType == GPU.MinerGpuSelectionType.SelectedList && this.GpuSelectionList != null && this.GpuSelectionList.Count > 0;
        }

        /// <summary>
        /// Spreads the grouped batch command settings over the flat serialized fields. commands
        /// must be non-null.
        /// </summary>
        public void SetBatchCommands(BatchCommands commands)
        {
            UseBatchCommands = commands.UseBeforeStart;
            BatchCommands = commands.ExecuteBeforeStart;
            UseBatchCommandsBeforeStop = commands.UseBeforeStop;
            BatchCommandsBeforeStop = commands.ExecuteBeforeStop;
            UseBatchCommandsAfterStop = commands.UseAfterStop;
            BatchCommandsAfterStop = commands.ExecuteAfterStop;
            BatchCommandsAsAdmin = commands.ExecuteAsAdmin;
        }

        /// <summary>
        /// Local hosts and hosts with no reported service status count as Running, so IsOffline is
        /// false for them.
        /// </summary>
        public override ServiceState GetServiceState()
        {
            if (Host?.ServiceStatus != null && !Host.IsLocal)
            {
                return Host.ServiceStatus.State;
            }

            return ServiceState.Running;
        }

        public override bool IsOffline()
        {
            return !(GetServiceState() == ServiceState.Running);
        }

        /// <summary>
        /// Writes the start profile of whichever profile set matches the miner's mode and turns its
        /// Use flag on. Delay and stop profiles are not changed. The three getters below read the
        /// same set.
        /// </summary>
        public void SetConfigurableClockingProfile(Clocking.ClockingProfileType profileType, int profileId)
        {
            if (IsProfitMiner)
            {
                ProfitUseStartClockingProfile = true;
                this.ProfitStartClockingProfileType = profileType;
                this.ProfitStartClockingProfile = profileId;
            }
            else
            {
                UseStartClockingProfile = true;
                this.StartClockingProfileType = profileType;
                this.StartClockingProfile = profileId;
            }
        }

        public int GetConfigurableClockingProfileId()
        {
            if (IsProfitMiner)
            {
                return ProfitStartClockingProfile;
            }
            else
            {
                return StartClockingProfile;
            }
        }

        public Clocking.ClockingProfileType GetConfigurableClockingProfileType()
        {
            if (IsProfitMiner)
            {
                return ProfitStartClockingProfileType;
            }
            else
            {
                return this.StartClockingProfileType;
            }
        }

        public bool HasConfiguredClockingProfile()
        {
            if (IsProfitMiner)
            {
                return ProfitUseStartClockingProfile;
            }
            else
            {
                return UseStartClockingProfile;
            }
        }

        public void AddPoolWorker(SinglePool pool, bool preferWallet = false)
        {
            // Recreated here because a null list can remain after a settings copy or
            // deserialization. The worker name comes from GetEffectiveWorkerName, with
            // preferWallet passed through and true as the third argument.
            if (this.RunningWorkerList == null)
            {
                this.RunningWorkerList = new List<PoolWorkerSelection>();
            }

            RunningWorkerList.Add(new PoolWorkerSelection(pool.ID, GetEffectiveWorkerName(pool, preferWallet, true)));
        }

        /// <summary>
        /// Assigns new lists instead of clearing them, so any caller still holding the old lists
        /// keeps their contents.
        /// </summary>
        public void ResetPoolWorkerAndGpuSelection()
        {
            this.RunningWorkerList = new List<PoolWorkerSelection>();
            RunningGpuList = new List<int>();
        }

        /// <summary>
        /// A null AmazingInfo gives false rather than throwing, because of the null-conditional
        /// check combined with the comparison to true.
        /// </summary>
        public bool IsAmazingWithId(int amazingId)
        {
           return (this.AmazingInfo?.IsAmazing == true) && this.AmazingInfo.AmazingId == amazingId;
        }
    }
}
