using System;

namespace CaldeRia.Infrastructure.Mining.SystemOverview
{
    /// <summary>
    /// A coin's value in BTC from the downloaded overview; fills in coins that no stat provider
    /// gave.
    /// </summary>
    [Serializable]
    public class CloudCoinStats : ICloneable
    {
        public string ShortName { get; set; }

        public decimal ValueBtc { get; set; }

        public object Clone()
        {
            return this.MemberwiseClone();
        }
    }
}
