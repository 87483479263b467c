using System;

namespace CaldeRia.ResourceAccess.Data.Contracts
{
    /// <summary>
    /// One ranked pool of a switching decision as stored in the profit history.
    /// </summary>
    public class ProfitSwitchRecord
    {
        public int MinerId { get; set; }

        public DateTime Time { get; set; }

        public int Rank { get; set; }

        public int PoolId { get; set; }

        public string PoolUrl { get; set; }

        public string Coin { get; set; }

        public double Profit { get; set; }

        public int Priority { get; set; }
    }
}
