/*
 * Carries a hashrate for a primary and a dual algorithm, each with its own metric prefix and power
 * usage, as plain mutable properties with no serialization attributes. The three copy methods move
 * selected groups of values over from another instance. GetEffectiveHashrate scales the primary
 * rate by its prefix.
 */
using CaldeRia.Infrastructure.Components;

namespace CaldeRia.Infrastructure.Contracts.Settings
{
    public class HashRate
    {
        #region Constructors
        public HashRate() { }
        public HashRate(double hashrate, MetricPrefix metric)
        {
            Hashrate = hashrate;
            Metric = metric;
        }
        #endregion

        double hashrate;
        public double Hashrate
        {
            get
            {
                return this.hashrate;
            }
            set
            {
                this.hashrate = value;
            }
        }
        MetricPrefix metric;
        public MetricPrefix Metric
        {
            get
            {
                return this.metric;
            }
            set
            {
                this.metric = value;
            }
        }
        double dualHashrate;
        public double DualHashrate
        {
            get
            {
                return this.dualHashrate;
            }
            set
            {
                this.dualHashrate = value;
            }
        }
        MetricPrefix dualMetric;
        public MetricPrefix DualMetric
        {
            get
            {
                return this.dualMetric;
            }
            set
            {
                this.dualMetric = value;
            }
        }

        int powerUsage;
        public int PowerUsage
        {
            get
            {
                return powerUsage;
            }
            set
            {
                powerUsage = value;
            }
        }

        int dualPowerUsage;
        public int DualPowerUsage
        {
            get
            {
                return dualPowerUsage;
            }
            set
            {
                dualPowerUsage = value;
            }
        }


        /// <summary>
        /// Copies the primary rate and prefix plus both power usages, but leaves DualHashrate and
        /// DualMetric as they were, so the dual rate can end up paired with a dual power value
        /// taken from copy. A null copy throws NullReferenceException here and in the other copy
        /// methods.
        /// </summary>
        public void CopyPrimary(HashRate copy)
        {
            Hashrate = copy.Hashrate;
            Metric = copy.Metric;

            PowerUsage = copy.PowerUsage;
            DualPowerUsage = copy.DualPowerUsage;
        }

        /// <summary>
        /// Places copy's primary rate, prefix and power usage into this instance's dual slots;
        /// copy's own dual values are ignored and the primary values here stay unchanged.
        /// </summary>
        public void CopyPrimaryAsDual(HashRate copy)
        {
            DualHashrate = copy.Hashrate;
            DualMetric = copy.Metric;

            DualPowerUsage = copy.PowerUsage;
        }

        /// <summary>
        /// Copies only the three dual values and leaves the primary ones untouched.
        /// </summary>
        public void CopyDual(HashRate copy)
        {
            DualHashrate = copy.DualHashrate;
            DualMetric = copy.DualMetric;

            DualPowerUsage = copy.DualPowerUsage;
        }

        /// <summary>
        /// Multiplies Hashrate by the factor NumberFormatHelper.UseMetricPrefix returns for Metric;
        /// the dual rate plays no part.
        /// </summary>
        public double GetEffectiveHashrate()
        {
            return NumberFormatHelper.UseMetricPrefix(Metric) * Hashrate;
        }
    }
}
