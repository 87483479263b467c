using System;
using System.ComponentModel;
using GARVARO.Infrastructure;

namespace CaldeRia.Infrastructure.Components.Currency
{
    /// <summary>
    /// Holds the market and network figures for a coin, plus flags that say whether its exchange
    /// price passes the user's filters.
    /// </summary>
    public class CoinStats : ICloneable
    {
        public CoinStats()
        {
            Init();
        }

        /// <summary>
        /// The copy must not be null: CopyFromClone reads its members without a check.
        /// </summary>
        public CoinStats(CoinStats copy)
        {
            Init();

            CopyFromClone(copy, this);
        }

        public string Name { get; set; }
        public string Algorithm { get; set; }
        public CoinClass Class { get; set; }
        public int Blocks { get; set; }

        public double MinBlockTimeSec { get; set; }

        public double Difficulty { get; set; }
        public double Reward { get; set; }
        public double NetworkHashRate { get; set; }
        public double PriceRelativeBtc { get; set; }
        public string Exchange { get; set; }
        public double ExchangeVolumeBtc { get; set; }
        public double PriceUSD { get; set; }
        [DefaultValue(true)]
        public bool ValueInBtc { get; set; }
        public CoinValueType CoinValueType { get; set; }

        [DefaultValue(0)]
        public double ProfitPerMhs { get; set; }
        [DefaultValue(0)]
        public double ProfitFactor { get; set; }

        [DefaultValue(false)]
        public bool HasOverrideProperties { get; set; }

        /// <summary>
        /// Gets or sets the short name of a coin.
        /// </summary>
        /// <value>The short name of the coin.</value>
        public string ShortName { get; set; }

        /// <summary>
        /// Gets or sets the type of the source provider.
        /// </summary>
        /// <value>The type of the source provider.</value>
        public CoinStatProvider SourceProviderType { get; set; }

        /// <summary>
        /// Gets or sets the link identifier.
        /// </summary>
        /// <value>The link identifier.</value>
        [DefaultValue(null)]
        public string LinkId { get; set; }
        /// <summary>
        /// Gets or sets the link web.
        /// </summary>
        /// <value>The link web.</value>
        [DefaultValue(null)]
        public string LinkWeb { get; set; }
        /// <summary>
        /// Gets or sets the link BCT.
        /// </summary>
        /// <value>The link BCT.</value>
        [DefaultValue(null)]
        public string LinkBct { get; set; }
        /// <summary>
        /// Gets or sets the link twitter.
        /// </summary>
        /// <value>The link twitter.</value>
        [DefaultValue(null)]
        public string LinkTwitter { get; set; }
        /// <summary>
        /// Gets or sets the link discord.
        /// </summary>
        /// <value>The link discord.</value>
        [DefaultValue(null)]
        public string LinkDiscord { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [does not comply with filter].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [does not comply with filter]; otherwise, <c>false</c>.
        /// </value>
        [DefaultValue(false)]
        public bool NoFilterComply { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether [does not comply with volume].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [does not comply with volume]; otherwise, <c>false</c>.
        /// </value>
        [DefaultValue(false)]
        public bool NoVolumeComply { get; set; }

        [DefaultValue(false)]
        public bool OverrideExpFactor { get; set; }
        [DefaultValue(0)]
        public double ExpFactor { get; set; }

        public CoinCalcMethod CalcMethod { get; set; }
        public CoinOverrideProperties OverrideProperties { get; set; }

        /// <summary>
        /// Init sets ValueInBtc to true and Algorithm to "Unknown", matching the DefaultValue
        /// attribute on ValueInBtc. Both constructors run it before any copy.
        /// </summary>
        private void Init()
        {
            ValueInBtc = true;
            Algorithm = "Unknown";
        }

        public Coin ToCoin()
        {
            return new Coin(Class) { Class = CoinClass.PreDefined, Name = Name, ShortName = ShortName, Algorithm = Algorithm };
        }

        /// <summary>
        /// Copies every property from clone into t. A property added to the class must also be
        /// added here, or Clone and the copy constructor will drop it.
        /// </summary>
        private void CopyFromClone(CoinStats clone, CoinStats t)
        {
            t.Name = clone.Name;
            t.Algorithm = clone.Algorithm;
            t.Class = clone.Class;
            t.Blocks = clone.Blocks;
            t.MinBlockTimeSec = clone.MinBlockTimeSec;
            t.Difficulty = clone.Difficulty;
            t.Reward = clone.Reward;
            t.NetworkHashRate = clone.NetworkHashRate;
            t.PriceRelativeBtc = clone.PriceRelativeBtc;
            t.Exchange = clone.Exchange;
            t.ExchangeVolumeBtc = clone.ExchangeVolumeBtc;
            t.PriceUSD = clone.PriceUSD;
            t.ValueInBtc = clone.ValueInBtc;
            t.CoinValueType = clone.CoinValueType;
            t.ProfitPerMhs = clone.ProfitPerMhs;
            t.ProfitFactor = clone.ProfitFactor;
            t.OverrideExpFactor = clone.OverrideExpFactor;
            t.ExpFactor = clone.ExpFactor;
            t.HasOverrideProperties = clone.HasOverrideProperties;

            t.ShortName = clone.ShortName;
            t.SourceProviderType = clone.SourceProviderType;
            t.NoFilterComply = clone.NoFilterComply;
            t.NoVolumeComply = clone.NoVolumeComply;
            t.LinkId = clone.LinkId;
            t.LinkWeb = clone.LinkWeb;
            t.LinkBct = clone.LinkBct;
            t.LinkTwitter = clone.LinkTwitter;
            t.LinkDiscord = clone.LinkDiscord;
            t.CalcMethod = clone.CalcMethod;
            // OverrideProperties is copied by reference, so the source and the copy share one
            // instance.
            t.OverrideProperties = clone.OverrideProperties;
        }

        /// <summary>
        /// Goes through the parameterless constructor, so Init runs first and is then overwritten
        /// by the copied values.
        /// </summary>
        public object Clone()
        {
            var clone = new CoinStats();
            CopyFromClone(this, clone);
            return clone;
        }

        /// <summary>
        /// True when the price failed either the filter check or the volume check.
        /// </summary>
        public bool HasNonExchangeComply()
        {
            return NoFilterComply || NoVolumeComply;
        }

        /// <summary>
        /// Gets the price for display.
        /// </summary>
        /// <returns></returns>
        public double GetPriceForDisplay()
        {
            // Shows the price even when it fails the filter or volume checks. Use GetPriceForCalc
            // for any math.
            return PriceRelativeBtc;
        }

        /// <summary>
        /// Gets the price for calc.
        /// For non BTC exchange - should not be used for calculations
        /// </summary>
        /// <returns></returns>
        public double GetPriceForCalc()
        {
            // Gives 0 when either flag is set, so a failing exchange price adds nothing to
            // calculations. For example, a price of 0.0001 with NoVolumeComply set gives 0.
            return NoVolumeComply || NoFilterComply ? 0 : PriceRelativeBtc;
        }
    }
}
