/*
 * Describes one mining pool: its URL, worker name and encrypted password, algorithm and
 * name-separator options, miner settings, wallet and API details, and a secondary coin. Every
 * constructor runs Init first, and the copy paths then overwrite fields through CopyFromFast.
 * Display text comes from Description or else from the worker name and the URL's host, and one
 * such text is cached until UpdateLinkedObjects clears it. Worker-name helpers split names on a
 * separator so pools can be compared by their account base.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using CaldeRia.Infrastructure.Components;
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Infrastructure.Components.PoolBalances;
using CaldeRia.Infrastructure.Components.Projects;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Status;
using CaldeRia.Infrastructure.Entities;
using CaldeRia.Infrastructure.Intelligence;
using CaldeRia.Infrastructure.Shared.Mining;
using Newtonsoft.Json;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Collection;
using GARVARO.Infrastructure.Crypto;
using ProtoBuf;


namespace CaldeRia.Infrastructure.Contracts.Pool
{
    [Serializable]
    [DataContract]
    [ProtoContract]
    public class SinglePool : PoolBase, IConfigurable<SinglePool>, ICollectionItem<SinglePool, ICollectionsProvider>, ISinglePool
    {
        public const int DefaultPriority = 0;
        public const int DefaultQuota = 1;

        /// <summary>
        /// This should never be changed without migration.
        /// </summary>
        public const string DefaultNameSeparator = ".";

        /// <summary>
        /// Init sets this to CoinBase.None, so a new pool starts with a coin object here rather
        /// than null.
        /// </summary>
        private CoinBase secondaryCoin;

        /// <summary>
        /// DefaultConstructor - Required for serialization
        /// </summary>
        public SinglePool()
        {
            Init(true);
        }

        /// <param name="poolStatus">from which to create auto pool from.</param>
        public SinglePool(PoolStatus poolStatus, int minerId)
        {
            Init(true);

            // Builds an auto pool from what a running miner reports: its URL and user become Url
            // and WorkerName.
            Url = poolStatus.Url;
            WorkerName = poolStatus.User;
            IsAutoPool = true;
            // The dictionary was just created, so TryAdd cannot meet an existing key for this
            // miner.
            PoolRuntimeIds.TryAdd(minerId, poolStatus.RuntimeId);
            UseCustomAlgorithm = true; // Coin (and therefore algorithm) already given by poolStatus.Coin, so don't need to pick it from online 
            OnlineServiceType = OnlineServiceType.None;
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="copy">pool to copy</param>
        /// <param name="withRuntimeId">Should be false when making a copy to temporarily edit (to avoid the avoidable concurrentDictionary overhead).</param>
        public SinglePool(SinglePool copy, bool withRuntimeId = true) : base(copy)
        {
            // Init runs after base(copy), so Type, the setting lists, ProfitFactor and
            // SecondaryCoin are reset before CopyFromFast overwrites them. With withRuntimeId
            // true, the copy gets a new, empty runtime-id dictionary. With false, the dictionary
            // is not recreated.
            Init(withRuntimeId);

            this.CopyFromFast(copy, this);
        }

        #region Properties
        /// <summary>
        /// Protobuf tag numbers identify fields in stored data, so each existing number must stay
        /// on its property.
        /// </summary>
        [DataMember]
        [ProtoMember(1)]
        public string Url { get; set; }
        [DataMember]
        [ProtoMember(2)]
        public string WorkerName { get; set; }

        [DataMember]
        [ProtoMember(3)]
        [DefaultValue("")]
        public string EncryptedWorkerPassword { get; set; }

        /// <summary>
        /// Decrypts on every read and encrypts on every write through SimpleAES. Only
        /// EncryptedWorkerPassword is persisted, and XmlIgnore keeps the plain form out of XML.
        /// </summary>
        [XmlIgnore]
        public string PlainWorkerPassword
        {
            get => SimpleAES.Decrypt(EncryptedWorkerPassword);
            set => EncryptedWorkerPassword = SimpleAES.Encrypt(value);
        }

        [DefaultValue(false)]
        public bool IsAutoPool { get; set; }

        [DataMember]
        [ProtoMember(4)]
        [DefaultValue(false)]
        public bool UseCustomAlgorithm { get; set; }

        [DataMember]
        [ProtoMember(5)]
        public string CustomAlgorithm { get; set; }

        [DataMember]
        [ProtoMember(6)]
        [DefaultValue(0)]
        public int Nfactor { get; set; }
        [DataMember]
        [ProtoMember(9)]
        [DefaultValue(false)]
        public bool UseCustomNameSeparator { get; set; }
        [DataMember]
        [ProtoMember(10)]
        public string CustomNameSeparator { get; set; }
        [DataMember]
        [ProtoMember(11)]
        [DefaultValue(false)]
        public bool IgnoreMinerWorkerName { get; set; }
        [DataMember]
        [ProtoMember(12)]
        public string CommandLineParams { get; set; }
        [DataMember]
        [ProtoMember(13)]
        public StringPairList SettingValues { get; set; }
        [DataMember]
        [ProtoMember(14)]
        public StringPairList ClaymoreSettingValues { get; set; }
        [DataMember]
        [ProtoMember(15)]
        public string WalletAddress { get; set; }
        /// <summary>
        /// This property has no serialization attribute of its own. OnlineServiceTypeValue persists
        /// it as a long under protobuf tag 19.
        /// </summary>
        public OnlineServiceType OnlineServiceType { get; set; }

        [DataMember]
        [ProtoMember(17)]
        public string Personalization { get; set; }

        /// <summary>
        /// Numeric view of OnlineServiceType for the contract serializers. The setter casts the
        /// long straight back to the enum.
        /// </summary>
        [DataMember]
        [ProtoMember(19)]
        [XmlIgnore]
        public long OnlineServiceTypeValue
        {
            get => (long) OnlineServiceType;
            set => OnlineServiceType = (OnlineServiceType)value;
        }


        /// <summary>
        /// Coin
        /// </summary>
        [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
        public CoinRef SecondaryCoinRef
        {
            // Each read wraps the current SecondaryCoin in a new CoinRef, and a null assignment is
            // ignored. Replace handling makes Json.NET build its own CoinRef and pass it to the
            // setter, instead of filling the temporary object the getter returns.
            get => new CoinRef(SecondaryCoin);
            set { if (value != null) SecondaryCoin = value.ToCoin(); }
        }

        [XmlIgnore]
        public CoinBase SecondaryCoin
        {
            get { return secondaryCoin; }
            set
            {
                secondaryCoin = value;
            }
        }

        [DefaultValue(false)] 
        public bool EnableApi { get; set; }
        
        public string ApiKey { get; set; }

        public string ApiKey2 { get; set; }

        public PoolBalance PoolBalance { get; set; }

        
        [DefaultValue("")]
        public string Notes { get; set; }
        
        [DefaultValue(1)]
        public double ProfitFactor { get; set; }


        /// <summary>
        /// ID to Amazing
        /// </summary>
        public int AmazingId { get; set; }


        #endregion

        #region Initialization
        /// <summary>
        /// Sets the baseline every constructor relies on: the Single type, two non-null setting
        /// lists, a ProfitFactor of 1 and no secondary coin.
        /// </summary>
        private void Init(bool withRuntimeId)
        {
            if (withRuntimeId)
                PoolRuntimeIds = new ConcurrentDictionary<int, int>();

            Type = PoolType.Single;
            SettingValues = new StringPairList();
            ClaymoreSettingValues = new StringPairList();
            ProfitFactor = 1;
            
            SecondaryCoin = CoinBase.None;
        }
        #endregion

        #region IClonable Members


        /// <summary>
        /// Full copy with a new, empty runtime-id dictionary.
        /// </summary>
        public SinglePool Clone()
        {
            return new SinglePool(this);
        }


        /// <summary>
        /// Copy that skips creating a runtime-id dictionary, meant for temporary edits.
        /// </summary>
        public SinglePool CloneFast()
        {
            return new SinglePool(this, false);
        }


        /// <summary>
        /// Writes an edited clone back into this pool: base fields first, then this class's fields.
        /// PoolRuntimeIds is left untouched.
        /// </summary>
        public void CopyFromClone(SinglePool clone)
        {
            base.CopyFromClone(clone);
            this.CopyFromFast(clone, this);
        }

        /// <summary>
        /// Assigns strings and SecondaryCoin by reference but clones both StringPairLists, so
        /// editing a copy's settings leaves the source's lists alone. The source's lists must be
        /// non-null, which Init guarantees for pools built here.
        /// </summary>
        private void CopyFromFast(SinglePool copyFrom, SinglePool copyTo)
        {
            copyTo.Description = copyFrom.Description;
            copyTo.Url = copyFrom.Url;

            copyTo.WorkerName = copyFrom.WorkerName;
            copyTo.EncryptedWorkerPassword = copyFrom.EncryptedWorkerPassword;
            copyTo.Nfactor = copyFrom.Nfactor;
            copyTo.UseCustomAlgorithm = copyFrom.UseCustomAlgorithm;
            copyTo.CustomAlgorithm = copyFrom.CustomAlgorithm;

            copyTo.SettingValues = copyFrom.SettingValues.Clone();
            copyTo.ClaymoreSettingValues = copyFrom.ClaymoreSettingValues.Clone();
            copyTo.UseCustomNameSeparator = copyFrom.UseCustomNameSeparator;
            copyTo.CustomNameSeparator = copyFrom.CustomNameSeparator;
            copyTo.IgnoreMinerWorkerName = copyFrom.IgnoreMinerWorkerName;

            copyTo.CommandLineParams = copyFrom.CommandLineParams;
            copyTo.WalletAddress = copyFrom.WalletAddress;
            copyTo.OnlineServiceType = copyFrom.OnlineServiceType;
            copyTo.EnableApi = copyFrom.EnableApi;
            copyTo.ApiKey = copyFrom.ApiKey;
            copyTo.ApiKey2 = copyFrom.ApiKey2;
            copyTo.ProfitFactor = copyFrom.ProfitFactor;
            copyTo.Personalization = copyFrom.Personalization;
            copyTo.Notes = copyFrom.Notes;
            copyTo.SecondaryCoin = copyFrom.SecondaryCoin;
            copyTo.AmazingId = copyFrom.AmazingId;
        }
        #endregion

        #region IDescribable Members
        public override string GetDescription(bool includeCoinInfo, bool includeWorkerInfo = true, bool includeLessCoinInfo = false)
        {
            string coinInfo = string.Empty;

            if (includeCoinInfo)
            {
                if (Coin != null)
                {
                    string canonical = null;
                    // By default this uses the full display name. With includeLessCoinInfo it uses
                    // the coin's Name, or its ShortName when Name is empty.
                    if (!includeLessCoinInfo)
                    {
                        canonical = Coin.GetDisplayName(false, true);
                    }
                    else
                    {
                        canonical = !string.IsNullOrEmpty(Coin.Name) ? Coin.Name : Coin.ShortName;
                    }

                    // Coin text is added only for a specified coin with a non-empty name, in the
                    // form " (name)".
                    if (Coin.IsSpecified && !string.IsNullOrEmpty(canonical))
                        coinInfo = " (" + canonical + ")";
                }
            }

            // A Description set by the user wins over the generated worker-and-host text, and the
            // coin suffix is appended either way.
            if (!string.IsNullOrEmpty(Description))
                return Description + coinInfo;

            return GetWorkerHostnameDescription(includeWorkerInfo) + coinInfo;
        }


        // Hostname.DisplayName
        public string GetWorkerHostnameDescription(bool includeWorkerInfo)
        {
            string displayHostname = GetDisplayHostname();

            int index = displayHostname.IndexOf(":", 0, StringComparison.OrdinalIgnoreCase);
            if (index > 0)
                displayHostname = displayHostname.Substring(0, index);

            if (includeWorkerInfo)
            {
                // A null WorkerName yields only the host. An empty one adds nothing, because
                // GetWorkerNameAsPrefix returns an empty string.
                if (WorkerName != null)
                    return GetWorkerNameAsPrefix(WorkerName) + displayHostname;
            }

            return displayHostname;
        }

        /// <summary>
        /// e.g. Gigbyte_1060. 
        /// </summary>
        public string GetWorkerNameAsPrefix(string worker)
        {
            if (!string.IsNullOrEmpty(worker))
            {
                // Names over 30 characters become their first 28 plus "..", 30 characters with no
                // underscore. Shorter names get "_" appended, so rig1 becomes rig1_.
                if (worker.Length > 30)
                    return worker.Substring(0, 28) + "..";

                return worker + "_";
            }
            return string.Empty;
        }

        public string GetDisplayHostname()
        {
            if (string.IsNullOrEmpty(Url))
                return string.Empty;

            string displayHostname = Url;
            // Drops everything up to and including the first "//", which removes a scheme prefix.
            // A URL without "//" is returned unchanged, port and path included.
            int index = Url.IndexOf("//", 0, StringComparison.OrdinalIgnoreCase);

            if (index >= 0)
                displayHostname = Url.Substring(index + 2);

            return displayHostname;
        }

        public override string ToString()
        {
            return "ID: " + ID + ". Pool is " + GetDescription() + " at " + GetDisplayHostname() + " Priority: ";
        }

        /// <summary>
        /// Clears the cached display text, then looks Coin up again in the coin store by CoinRef.
        /// If the lookup returns null, the current Coin is kept. Returns whether a coin is set.
        /// </summary>
        public override bool UpdateLinkedObjects()
        {
            cachedDisplayUrl = null;

            if (CollectionsProvider != null && CollectionsProvider.CoinStore != null)
            {
                Coin = CollectionsProvider.CoinStore.GetCoinByIdentifier(CoinRef) ?? Coin;
            }
            return Coin != null;
        }
        #endregion

        #region ICollectionItems

        public override List<SinglePool> GetAll()
        {
            List<SinglePool> items = new List<SinglePool> {this};

            return items;
        }
        #endregion


        #region Public Methods

        /// <summary>
        /// Check if minimum stuff is filled in (Worker account and server url)
        /// </summary>
        public bool IsMandatoryFilledIn()
        {
            return !string.IsNullOrEmpty(Url) && !string.IsNullOrEmpty(WorkerName);
        }

        public string GetNfactorAsString()
        {
            if(Nfactor > 0)
                return Nfactor.ToString();

            return string.Empty;
        }

        public void SetNfactorAsString(string nFactorStr)
        {
            // Empty input resets Nfactor to 0, and non-numeric input leaves it unchanged. For
            // example, "12" sets 12, while "abc" keeps the previous value.
            if (string.IsNullOrEmpty(nFactorStr))
            {
                Nfactor = 0;
                return;
            }
            int tempIndex;
            if (int.TryParse(nFactorStr, out tempIndex))
            {
                Nfactor = tempIndex;
                return;
            }
        }


        public string GetUrl()
        {
            return Url;
        }

        public string GetWorkerBase()
        {
            return GetPoolWorkerBase(WorkerName, GetNameSeparator());
        }

        public string GetNameSeparator()
        {
            if (!UseCustomNameSeparator)
                return DefaultNameSeparator; // ex: "CaldeRia.WorkersName.HardwareName" 
            return CustomNameSeparator;
        }

            
        /// <summary>
        /// Returns the part before the first separator, so "acct.rig1" with "." gives "acct". A
        /// separator at position 0, no separator at all, or a name containing the MinerAll
        /// placeholder returns the whole name. Null or empty input gives an empty string.
        /// </summary>
        public static string GetPoolWorkerBase(string workerName, string nameSeparator)
        {
            string workerBase = string.Empty;
            if (!string.IsNullOrEmpty(workerName))
            {
                var index = workerName.IndexOf(nameSeparator);
                if (index > 0 && !workerName.Contains(PredefinedVariables.MinerAll)) //  allow placeholder names like MyWorkerName{x} (where this = 'MyWorkerName') to pass here also
                    workerBase = workerName.Substring(0, index);
                else
                {
                    workerBase = workerName;
                }
            }
            return workerBase;
        }


        /// <summary>
        /// Compares account bases case-insensitively, each pool split with its own separator. An
        /// empty WorkerName on either side gives false, since a non-empty name never has an empty
        /// base.
        /// </summary>
        public bool ComparePoolWorkerBase(SinglePool otherPool)
        {
            if (string.IsNullOrEmpty(WorkerName))
                return false;

            return GetPoolWorkerBase(otherPool.WorkerName, otherPool.GetNameSeparator()).Equals(GetWorkerBase(), StringComparison.OrdinalIgnoreCase);
        }

        public bool ComparePoolWorkerBase(string otherPoolWorkerName)
        {
            if (string.IsNullOrEmpty(WorkerName))
                return false;

            return GetPoolWorkerBase(otherPoolWorkerName, GetNameSeparator()).Equals(GetWorkerBase(), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// A null effectiveWorkername is first resolved for the miner. The URL then goes through
        /// the shared VariableReplacer instance with that name.
        /// </summary>
        public string GetEffectivePoolUrl(MinerBase miner, string effectiveWorkername)
        {
            if (effectiveWorkername == null)
                effectiveWorkername = GetEffectiveWorkerName(miner);
            return Singleton<VariableReplacer>.Instance.ForPoolWorker(Url, effectiveWorkername);
        }

        public string GetEffectiveWorkerName(MinerBase miner)
        {
            return Singleton<VariableReplacer>.Instance.ForMiner(WorkerName, miner);
        }

        /// <summary>
        /// The worker name as used to retrieve balances from online service
        /// </summary>
        public string GetBalanceWorkername()
        {
            // Prefers WalletAddress over WorkerName, then keeps the part before the first '.' or
            // '/', so "addr.rig1" gives "addr". A name that starts with one of those characters,
            // or contains neither, is returned whole.
            string name = string.IsNullOrEmpty(WalletAddress) ? WorkerName : WalletAddress;

            if (string.IsNullOrEmpty(name))
                return string.Empty;

            int index = name.IndexOfAny(new[] { '.', '/' });
            if (index <= 0)
                return name;

            return name.Substring(0, index);
        }

        #endregion


        /// <summary>
        /// Built on first use. Only UpdateLinkedObjects clears it, so edits to Url or Description
        /// appear only after that call.
        /// </summary>
        private string cachedDisplayUrl;

        public string GetCachedDisplayUrl()
        {
            // Built without coin or worker info, so it holds Description, or else the URL host
            // without its port.
            if(cachedDisplayUrl == null)
                cachedDisplayUrl = GetDescription(false, false, false);
            
            return cachedDisplayUrl;
        }
    }
}
