using System.Collections.Generic;
using CaldeRia.Infrastructure.Mining.SystemOverview;

namespace CaldeRia.Infrastructure.Mining.SystemDetails
{
    /// <summary>
    /// Coins to add to the predefined list and coins to remove from it.
    /// </summary>
    public class CoinDetails : SystemVersionBase
    {
        public List<CoinDefinition> List { get; set; }

        public List<CoinDefinition> RemoveList { get; set; }
    }
}
