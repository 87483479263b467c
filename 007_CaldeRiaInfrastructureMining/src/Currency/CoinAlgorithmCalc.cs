/*
 * Describes one algorithm's mining settings, with hashrate, its metric unit, power draw and
 * visibility, and can be copied through a copy constructor or Clone.
 */
using System;
using CaldeRia.Infrastructure.Components;
using CaldeRia.Infrastructure.Contracts.Settings;

namespace CaldeRia.Infrastructure.Mining.Currency
{
    [Serializable]
    public class CoinAlgorithmCalc : ICloneable
    {
        public static CoinAlgorithmCalc Unknown = new CoinAlgorithmCalc { HashRate = 0 };

        public CoinAlgorithmCalc( )
        {
            if( HashRate < 0.0d )
                HashRate = 0.0d;
        }

        /// <summary>
        /// A null source leaves every property at its default value.
        /// </summary>
        public CoinAlgorithmCalc( CoinAlgorithmCalc calc )
        {
            if( calc != null )
            {
                Algorithm = calc.Algorithm;
                Visible = calc.Visible;
                HashRate = calc.HashRate;
                HashUnit = calc.HashUnit;
                Watt = calc.Watt;
            }
        }

        public CoinAlgorithmCalc( bool visible, MetricPrefix hashUnit, double watt )
            : this( )
        {
            Visible = visible;
            HashUnit = hashUnit;
            Watt = watt;
        }

        public string Algorithm { get; set; }
        public bool Visible { get; set; }
        public double HashRate { get; set; }
        public MetricPrefix HashUnit { get; set; }
        public double Watt { get; set; }

        /// <summary>
        /// Defaults are visible, 300 W and zero hashrate; HashUnit keeps its enum default.
        /// </summary>
        public static CoinAlgorithmCalc CreateWithDefaults( string algorithm)
        {
            return new CoinAlgorithmCalc
            {
                Algorithm = algorithm ,
                Visible = true, 
                Watt = 300.0d,
                HashRate = 0.0d,
            };
        }

        /// <summary>
        /// Copies through the copy constructor; all five properties are values or strings, so the
        /// copy shares nothing mutable.
        /// </summary>
        public object Clone( )
        {
            return new CoinAlgorithmCalc( this );
        }

        /// <summary>
        /// Scales the stored number by the unit's multiplier: a HashRate of 2.5 with a unit whose
        /// factor is 1,000,000 yields 2,500,000.
        /// </summary>
        public double GetEffectiveHashrate( )
        {
            return HashRate * NumberFormatHelper.UseMetricPrefix( HashUnit );
        }
    }
}
