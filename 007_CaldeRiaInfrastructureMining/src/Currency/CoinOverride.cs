/*
 * A serializable, cloneable mapping from a coin short name to an algorithm, with an optional
 * FromAlgorithm. The parameterless constructor starts both names as empty strings, and Clone
 * copies all three properties into a new instance.
 */
using System;
using CaldeRia.Infrastructure.Components;

namespace CaldeRia.Infrastructure.Mining.Currency
{
    [Serializable]
    public class CoinOverride : ICloneable
    {
        public CoinOverride()
        {
            ShortName = string.Empty;
            Algorithm = string.Empty;
        }

        public CoinOverride(string shortName, string algorithm)
        {
            ShortName = shortName;
            Algorithm = algorithm;
        }

        public string ShortName { get; set; }
        public string FromAlgorithm { get; set; }

        public string Algorithm { get; set; }

        public object Clone()
        {
            return new CoinOverride() { ShortName = ShortName, FromAlgorithm = FromAlgorithm, Algorithm = Algorithm };
        }
    }
}
