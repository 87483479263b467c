/*
 * Pairs a coin reference with a visibility flag for a list of predefined coins. A full CoinBase is
 * first reduced to a CoinRef, and the name and algorithm shortcuts return null when no reference
 * is set.
 */
namespace CaldeRia.Infrastructure.Components.Currency
{
    /// <summary>
    /// References entry in Coin predefined list in repository
    /// </summary>
    public sealed class PredefinedCoin
    {
        public PredefinedCoin() { }
        public PredefinedCoin(CoinRef coin, bool visible)
        {
            Coin = coin;
            Visible = visible;
        }

        public PredefinedCoin(CoinBase coin, bool visible) : this(new CoinRef(coin), visible)
        {

        }

        public CoinRef Coin { get; set; }
        public bool Visible { get; set; }

        public string ShortName => Coin?.ShortName;

        public string Algorithm => Coin?.Algorithm;
    }
}
