/*
 * Holds the description of one pool service endpoint: its base URL, provider type, algorithm with
 * its URL and API names, an optional coin, a profit-switching exclusion flag and an optional
 * personalization string. The parameterless constructor leaves every property unset so it can be
 * filled property by property. The algorithm constructor fills in the URL and API names, while the
 * coin constructor takes the algorithm from the coin.
 */
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Infrastructure.Intelligence;
using GARVARO.Infrastructure;
using System.Linq;


namespace CaldeRia.Infrastructure.Mining.OnlineServices
{
    public class PoolServiceBasic
    {
        
        public string UrlBase { get; set; }
        public Intelligence.OnlineServiceType ProviderType { get; set; }
        public string Algorithm { get; set; }
        public string AlgorithmUrl { get; set; }

        public Coin Coin { get; set; }

        public string AlgorithmApi { get; set; }

		public bool ExcludeFromProfitSwitching { get; set; }
		public string Personalization { get; set; }

        public PoolServiceBasic() { }

		public PoolServiceBasic(string urlBase, OnlineServiceType providerType, string algorithm, string algorithmUrl, string algorithmApi = null, bool excludeFromProfitSwitching = false, string personalization = null)
        {
            UrlBase = urlBase;
            ProviderType = providerType;
            Algorithm = algorithm;
			// A null algorithmUrl becomes an empty string, so a missing algorithmApi also falls
			// back to empty rather than null.
			AlgorithmUrl = algorithmUrl ?? string.Empty;
			AlgorithmApi = algorithmApi ?? AlgorithmUrl; //some service generally don't provide "short" algo url so we use long one from "algo"
            ExcludeFromProfitSwitching = excludeFromProfitSwitching;
            Personalization = personalization;
        }

        public PoolServiceBasic(string urlBase, OnlineServiceType providerType, Coin coin)
        {
            UrlBase = urlBase;
            ProviderType = providerType;
            Coin = coin;
            // Coin must not be null, because its Algorithm is read here; in this path AlgorithmUrl
            // and AlgorithmApi stay null.
            Algorithm = coin.Algorithm;
        }

        

    }
}
