using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using CaldeRia.Infrastructure.Components.DynamicSource;
using CaldeRia.Infrastructure.Components.Exchange;
using CaldeRia.Infrastructure.Entities;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Components.Currency
{
    /// <summary>
    /// A coin: Class, ShortName and Algorithm identify it (see CoinRef); the value fields are the
    /// user's own figures, used instead of the downloaded stats where the override flags say so.
    /// </summary>
    [Serializable]
    [DataContract]
    [ProtoContract]
    [ProtoInclude(100, typeof(Coin))]
    [ProtoInclude(101, typeof(UserCoin))]
    [KnownType(typeof(Coin))]
    [KnownType(typeof(UserCoin))]
    [XmlInclude(typeof(Coin))]
    [XmlInclude(typeof(UserCoin))]
    public abstract class CoinBase
    {
        /// <summary>
        /// The "no coin" value; pools and miners hold it instead of null.
        /// </summary>
        public static CoinBase None => new Coin(CoinClass.None);

        protected CoinBase()
        {
            ValueInBtc = true;
        }

        protected CoinBase(CoinBase copy) : this()
        {
            CopyFromClone(copy);
        }

        [DataMember]
        [ProtoMember(1)]
        public int ID { get; set; }

        [DataMember]
        [ProtoMember(2)]
        public CoinClass Class { get; set; }

        [DataMember]
        [ProtoMember(3)]
        public string ShortName { get; set; }

        [DataMember]
        [ProtoMember(4)]
        public string Name { get; set; }

        [DataMember]
        [ProtoMember(5)]
        public string Algorithm { get; set; }

        [DataMember]
        [ProtoMember(6)]
        public bool OverrideStats { get; set; }

        [DataMember]
        [ProtoMember(7)]
        public bool OverrideStatsNetHash { get; set; }

        [DataMember]
        [ProtoMember(8)]
        public bool OverrideStatsBlockTime { get; set; }

        [DataMember]
        [ProtoMember(9)]
        public bool OverrideStatsDifficulty { get; set; }

        [DataMember]
        [ProtoMember(10)]
        public bool OverrideStatsReward { get; set; }

        [DataMember]
        [ProtoMember(11)]
        public CoinValueType CoinValueType { get; set; }

        [DataMember]
        [ProtoMember(12)]
        public double ProfitPerMhs { get; set; }

        [DataMember]
        [ProtoMember(13)]
        public double ProfitFactor { get; set; }

        [DataMember]
        [ProtoMember(14)]
        public double Difficulty { get; set; }

        [DataMember]
        [ProtoMember(15)]
        public double Reward { get; set; }

        [DataMember]
        [ProtoMember(16)]
        public double NetHash { get; set; }

        [DataMember]
        [ProtoMember(17)]
        public double BlockTime { get; set; }

        [DataMember]
        [ProtoMember(18)]
        public bool ValueInBtc { get; set; }

        [DataMember]
        [ProtoMember(19)]
        public double ValueBtc { get; set; }

        [DataMember]
        [ProtoMember(20)]
        public double ValueUsd { get; set; }

        /// <summary>
        /// The coin's own exchange filter; it replaces the global one only while
        /// OverrideExchangeFilter is set.
        /// </summary>
        [DataMember]
        [ProtoMember(21)]
        public ExchangeFilter ExchangeFilter { get; set; }

        [DataMember]
        [ProtoMember(22)]
        public bool OverrideExchangeFilter { get; set; }

        /// <summary>
        /// Sources the coin-stat refresh reads the overridden values from (a URL or a stat
        /// provider's last reply, and the expression over it).
        /// </summary>
        [DataMember]
        [ProtoMember(23)]
        public DynamicDataSource DynamicDifficulty { get; set; }

        [DataMember]
        [ProtoMember(24)]
        public DynamicDataSource DynamicReward { get; set; }

        [DataMember]
        [ProtoMember(25)]
        public DynamicDataSource DynamicValueBtc { get; set; }

        [DataMember]
        [ProtoMember(26)]
        public DynamicDataSource DynamicValueUsd { get; set; }

        [DataMember]
        [ProtoMember(27)]
        public DynamicDataSource DynamicNetHash { get; set; }

        [DataMember]
        [ProtoMember(28)]
        public DynamicDataSource DynamicBlockTime { get; set; }

        /// <summary> The values whose source failed at the last refresh. </summary>
        [XmlIgnore]
        public CoinOverrideProperties FailedProperties { get; set; }

        public bool EffectiveDynamicDifficulty => OverrideStatsDifficulty && IsDefined(DynamicDifficulty);

        public bool EffectiveDynamicReward => OverrideStatsReward && IsDefined(DynamicReward);

        public bool EffectiveDynamicNetHash => OverrideStatsNetHash && IsDefined(DynamicNetHash);

        public bool EffectiveDynamicBlockTime => OverrideStatsBlockTime && IsDefined(DynamicBlockTime);

        public bool EffectiveDynamicValueBtc => ValueInBtc && IsDefined(DynamicValueBtc);

        public bool EffectiveDynamicValueUsd => !ValueInBtc && IsDefined(DynamicValueUsd);

        public bool HasDynamicSource => EffectiveDynamicDifficulty || EffectiveDynamicReward || EffectiveDynamicNetHash
            || EffectiveDynamicBlockTime || EffectiveDynamicValueBtc || EffectiveDynamicValueUsd;

        private static bool IsDefined(DynamicDataSource source)
        {
            return source != null && (!string.IsNullOrEmpty(source.Url) || source.StatProvider != CoinStatProvider.None);
        }

        [XmlIgnore]
        public bool IsAdded { get; set; }

        [XmlIgnore]
        public bool IsModified { get; set; }

        [XmlIgnore]
        [NonSerialized]
        private ICollectionsProvider collectionsProvider;

        [XmlIgnore]
        public ICollectionsProvider CollectionsProvider
        {
            get => collectionsProvider;
            set => collectionsProvider = value;
        }

        /// <summary>
        /// Any coin at all, that is not the None coin.
        /// </summary>
        [XmlIgnore]
        public bool IsAny => Class != CoinClass.None;

        /// <summary>
        /// A coin that has been named (not None and with a short name).
        /// </summary>
        [XmlIgnore]
        public bool IsSpecified => IsAny && !string.IsNullOrEmpty(ShortName);

        public abstract CoinBase Clone();

        public void CopyFromClone(CoinBase clone)
        {
            Class = clone.Class;
            ShortName = clone.ShortName;
            Name = clone.Name;
            Algorithm = clone.Algorithm;
            OverrideStats = clone.OverrideStats;
            OverrideStatsNetHash = clone.OverrideStatsNetHash;
            OverrideStatsBlockTime = clone.OverrideStatsBlockTime;
            OverrideStatsDifficulty = clone.OverrideStatsDifficulty;
            OverrideStatsReward = clone.OverrideStatsReward;
            CoinValueType = clone.CoinValueType;
            ProfitPerMhs = clone.ProfitPerMhs;
            ProfitFactor = clone.ProfitFactor;
            Difficulty = clone.Difficulty;
            Reward = clone.Reward;
            NetHash = clone.NetHash;
            BlockTime = clone.BlockTime;
            ValueInBtc = clone.ValueInBtc;
            ValueBtc = clone.ValueBtc;
            ValueUsd = clone.ValueUsd;
            ExchangeFilter = clone.ExchangeFilter?.Clone();
            OverrideExchangeFilter = clone.OverrideExchangeFilter;
            DynamicDifficulty = clone.DynamicDifficulty?.Clone();
            DynamicReward = clone.DynamicReward?.Clone();
            DynamicValueBtc = clone.DynamicValueBtc?.Clone();
            DynamicValueUsd = clone.DynamicValueUsd?.Clone();
            DynamicNetHash = clone.DynamicNetHash?.Clone();
            DynamicBlockTime = clone.DynamicBlockTime?.Clone();
        }

        /// <summary>
        /// Name and short name, e.g. "Bitcoin (BTC)", optionally with the algorithm.
        /// </summary>
        public string GetDisplayName(bool includeAlgorithm, bool includeShortName)
        {
            string result = !string.IsNullOrEmpty(Name) ? Name : ShortName;

            if (includeShortName && !string.IsNullOrEmpty(Name) && !string.IsNullOrEmpty(ShortName) && !Name.Equals(ShortName, StringComparison.OrdinalIgnoreCase))
                result += " (" + ShortName + ")";

            if (includeAlgorithm && !string.IsNullOrEmpty(Algorithm))
                result += " - " + Algorithm;

            return result ?? string.Empty;
        }

        /// <summary>
        /// The coin's own figures as stats. With base stats given (downloaded), these are copied and
        /// only the values the user overrides are replaced; without, every figure comes from the coin.
        /// </summary>
        public CoinStats ToCoinStats(CoinStats baseStats)
        {
            bool all = baseStats == null;
            CoinStats stats = all ? new CoinStats() : new CoinStats(baseStats);
            CoinOverrideProperties overrides = CoinOverrideProperties.None;

            if (all)
            {
                stats.Name = Name;
                stats.ShortName = ShortName;
                stats.Algorithm = Algorithm;
                stats.Class = Class;
            }

            stats.CoinValueType = CoinValueType;
            stats.ProfitPerMhs = ProfitPerMhs;
            stats.ProfitFactor = ProfitFactor;

            if (all || OverrideStatsDifficulty)
            {
                stats.Difficulty = Difficulty;
                overrides |= CoinOverrideProperties.Difficulty;
            }

            if (all || OverrideStatsReward)
            {
                stats.Reward = Reward;
                overrides |= CoinOverrideProperties.Reward;
            }

            if (all || OverrideStatsBlockTime)
            {
                stats.MinBlockTimeSec = BlockTime;
                overrides |= CoinOverrideProperties.BlockTime;
            }

            if (all || OverrideStatsNetHash)
            {
                stats.NetworkHashRate = NetHash;
                overrides |= CoinOverrideProperties.NetHash;
            }

            stats.ValueInBtc = ValueInBtc;
            if (ValueInBtc)
            {
                stats.PriceRelativeBtc = ValueBtc;
                overrides |= CoinOverrideProperties.Value;
            }
            else
            {
                stats.PriceUSD = ValueUsd;
                overrides |= CoinOverrideProperties.ValueUsd;
            }

            stats.OverrideProperties = overrides;
            stats.HasOverrideProperties = true;
            return stats;
        }

        public virtual bool CanEdit()
        {
            return true;
        }

        public virtual bool CanRemove()
        {
            return true;
        }

        public void SetCollectionsProvider(ICollectionsProvider provider)
        {
            CollectionsProvider = provider;
        }

        public bool UpdateLinkedObjects()
        {
            return true;
        }

        public void OnLoaded()
        {
        }

        public void OnSaved()
        {
        }

        /// <summary>
        /// Coins are equal when they identify the same coin: class, short name and algorithm.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is CoinBase other && Class == other.Class
                && string.Equals(ShortName, other.ShortName, StringComparison.OrdinalIgnoreCase)
                && string.Equals(Algorithm, other.Algorithm, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            return ((int)Class * 397) ^ (ShortName?.ToLowerInvariant().GetHashCode() ?? 0) ^ (Algorithm?.ToLowerInvariant().GetHashCode() ?? 0);
        }

        public override string ToString()
        {
            return GetDisplayName(false, true);
        }
    }

    /// <summary>
    /// A coin of the predefined list, or the generic "any coin of an algorithm" entry.
    /// </summary>
    [Serializable]
    [DataContract]
    [ProtoContract]
    public class Coin : CoinBase
    {
        public Coin()
        {
            Visible = true;
        }

        public Coin(CoinClass coinClass) : this()
        {
            Class = coinClass;
        }

        public Coin(CoinClass coinClass, string shortName, string name, string algorithm) : this(coinClass)
        {
            ShortName = shortName;
            Name = name;
            Algorithm = algorithm;
        }

        public Coin(Coin copy) : base(copy)
        {
            Visible = copy.Visible;
        }

        [DataMember]
        [ProtoMember(1)]
        public bool Visible { get; set; }

        public override CoinBase Clone()
        {
            return new Coin(this);
        }
    }

    /// <summary>
    /// A coin with its stats, null when none are known.
    /// </summary>
    public class CoinAndStats
    {
        public CoinAndStats(CoinBase coin, CoinStats stats)
        {
            Coin = coin;
            Stats = stats;
        }

        public CoinBase Coin { get; set; }

        public CoinStats Stats { get; set; }
    }
}
