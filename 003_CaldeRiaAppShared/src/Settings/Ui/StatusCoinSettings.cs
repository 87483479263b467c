using System;
using CaldeRia.Infrastructure.Components.Currency;

namespace CaldeRia.App.Shared.Settings.Ui
{
    /// <summary>
    /// The coins shown in the status bar: up to 20 slots, a null slot holds no coin.
    /// </summary>
    [Serializable]
    public sealed class StatusCoinSettings
    {
        /// <summary>
        /// Most coins the status bar shows.
        /// </summary>
        public int LimitCoinsStatusBar = 15;

        public CoinRef StatusCoin1;
        public CoinRef StatusCoin2;
        public CoinRef StatusCoin3;
        public CoinRef StatusCoin4;
        public CoinRef StatusCoin5;
        public CoinRef StatusCoin6;
        public CoinRef StatusCoin7;
        public CoinRef StatusCoin8;
        public CoinRef StatusCoin9;
        public CoinRef StatusCoin10;
        public CoinRef StatusCoin11;
        public CoinRef StatusCoin12;
        public CoinRef StatusCoin13;
        public CoinRef StatusCoin14;
        public CoinRef StatusCoin15;
        public CoinRef StatusCoin16;
        public CoinRef StatusCoin17;
        public CoinRef StatusCoin18;
        public CoinRef StatusCoin19;
        public CoinRef StatusCoin20;
    }
}
