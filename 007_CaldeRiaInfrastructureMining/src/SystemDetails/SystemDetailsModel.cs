namespace CaldeRia.Infrastructure.Mining.SystemDetails
{
    /// <summary>
    /// Downloaded details sections; any section may be null if it was never supplied.
    /// </summary>
    public class SystemDetailsModel
    {
        public CoinDetails Coins { get; set; }

        public CoinStatProviderDetails WhatToMine { get; set; }

        public CoinStatProviderDetails CoinToMine { get; set; }

        public YiimpAlgorithms YiimpAlgorithms { get; set; }
    }
}
