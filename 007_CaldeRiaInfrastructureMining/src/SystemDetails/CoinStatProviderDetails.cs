using System.Collections.Generic;
using CaldeRia.Infrastructure.Mining.SystemOverview;

namespace CaldeRia.Infrastructure.Mining.SystemDetails
{
    /// <summary>
    /// Details for one coin stat provider: extra coin URLs to load and its name mapping.
    /// </summary>
    public class CoinStatProviderDetails : SystemVersionBase
    {
        public List<string> PredefinedCoinUrls { get; set; }

        public Dictionary<string, string> Mapping { get; set; }

        public List<string> IgnoreCoins { get; set; }

        public Dictionary<string, string> GetMappings()
        {
            return this.Mapping == null ? new Dictionary<string, string>() : new Dictionary<string, string>(this.Mapping);
        }
    }
}
