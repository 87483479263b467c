using System.Collections.Generic;
using System.Linq;
using CaldeRia.Infrastructure.Components.Currency;
using Newtonsoft.Json;

namespace CaldeRia.Infrastructure.Mining.PoolRepo
{
    /// <summary>
    /// A coin a pool provider serves: its server (one URL, one with the region placeholder, or
    /// several by name) and login details. The ignored members are filled in by the program for
    /// display and import.
    /// </summary>
    public class RepoCoin
    {
        /// <summary>
        /// Stands in ServerUrl for the provider's region.
        /// </summary>
        public const string PatternRegion = "[REGION]";

        public string Coin { get; set; }

        public string Algorithm { get; set; }

        public string ServerUrl { get; set; }

        public List<RepoServer> ServerUrls { get; set; }

        public string Password { get; set; }

        public string PersonalizationString { get; set; }

        public string ClaymoreEsm { get; set; }

        public string PhoenixProto { get; set; }

        public string WorkerExpr { get; set; }

        public string WalletExpr { get; set; }

        [JsonIgnore]
        public string UserSpecifiedWallet { get; set; }

        [JsonIgnore]
        public CoinBase CoinObj { get; set; }

        [JsonIgnore]
        public string DisplayName { get; set; }

        [JsonIgnore]
        public string DisplayNameWithoutShort { get; set; }

        [JsonIgnore]
        public string DisplayAlgorithm { get; set; }

        [JsonIgnore]
        public bool Ignore { get; set; }

        [JsonIgnore]
        public bool AlreadyExists { get; set; }

        [JsonIgnore]
        public bool HasRegions => ServerUrl != null && ServerUrl.Contains(PatternRegion);

        [JsonIgnore]
        public bool HasMultipleServers => ServerUrl == null && ServerUrls != null && ServerUrls.Count > 0;

        public string GetSpecificRegionUrl(string partialUrl)
        {
            return ServerUrl.Replace(PatternRegion, partialUrl);
        }

        public List<string> GetAllRegionUrls(List<RepoRegion> regions)
        {
            return regions.Select(d => GetSpecificRegionUrl(d.PartialUrl)).ToList();
        }
    }
}
