/*
 * Holds one miner group's display settings, miner counts, temperatures, hashrate, power and
 * revenue and profit figures as plain get/set properties over private fields. Increment folds
 * another group's figures into this one, summing totals and widening the temperature range, so one
 * instance can serve as a running total across many groups. HideFinancial zeroes the revenue and
 * profit figures in place and leaves counts, hashrate, power and temperatures as they are.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Cloud.WebModels.MinerGroups
{
    public class GroupModel
    {
        int _id;
        string _name;
        bool _hasHeatMap;
        bool _useColor;
        string _color;

        int _runningCount;
        int _hashingCount;
        int _totalCount;

        int _temperatureAvg;
        int _temperatureMax;
        int _temperatureLowest;

        double _hashRate5sValue;
        double _hashRate24Avg;
        double _idealHashRateValue;
        double _idealPowerUsageValue;
        double _powerUsageValue;
        double _revenuePerDayValueBtc;
        double _revenuePerDayValue;
        double _revenueAvgValue;

        double _profitPerDayValueBtc;
        double _profitPerDayValue;
        double _profitAvgValue;

        /// <summary>
        /// These three id lists are never created by this class, so each stays null until a caller
        /// assigns one.
        /// </summary>
        List<int> _includedMiners;
        List<int> _includedGroups;
        List<int> _includedVirtualGroups;

        /// <summary>
        /// Only the identifier carries a data-member name, "id"; no other property here has a
        /// serialization attribute.
        /// </summary>
        [DataMember(Name = "id")]
        public int ID
        {
            get { return _id; }
            set { _id = value; }
        }
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        public bool HasHeatMap
        {
            get { return _hasHeatMap; }
            set { _hasHeatMap = value; }
        }
        public bool UseColor
        {
            get { return _useColor; }
            set { _useColor = value; }
        }
        public string Color
        {
            get { return _color; }
            set { _color = value; }
        }

        public int RunningCount
        {
            get { return _runningCount; }
            set { _runningCount = value; }
        }
        public int HashingCount
        {
            get { return _hashingCount; }
            set { _hashingCount = value; }
        }
        public int TotalCount
        {
            get { return _totalCount; }
            set { _totalCount = value; }
        }

        public int TemperatureAvg
        {
            get { return _temperatureAvg; }
            set { _temperatureAvg = value; }
        }
        public int TemperatureMax
        {
            get { return _temperatureMax; }
            set { _temperatureMax = value; }
        }
        public int TemperatureLowest
        {
            get { return _temperatureLowest; }
            set { _temperatureLowest = value; }
        }

        public double HashRate5sValue
        {
            get { return _hashRate5sValue; }
            set { _hashRate5sValue = value; }
        }
        public double Hashrate24hAvg
        {
            get { return _hashRate24Avg; }
            set { _hashRate24Avg = value; }
        }
        public double IdealHashrateValue
        {
            get { return _idealHashRateValue; }
            set { _idealHashRateValue = value; }
        }

        public double IdealPowerUsageValue
        {
            get { return _idealPowerUsageValue; }
            set { _idealPowerUsageValue = value; }
        }
        public double PowerUsageValue
        {
            get { return _powerUsageValue; }
            set { _powerUsageValue = value; }
        }

        public double RevenuePerDayValueBtc
        {
            get { return _revenuePerDayValueBtc; }
            set { _revenuePerDayValueBtc = value; }
        }
        public double RevenuePerDayValue
        {

            get { return _revenuePerDayValue; }
            set { _revenuePerDayValue = value; }
        }
        public double RevenueAvgValue
        {
            get { return _revenueAvgValue; }
            set { _revenueAvgValue = value; }
        }

        public double ProfitPerDayValueBtc
        {
            get { return _profitPerDayValueBtc; }
            set { _profitPerDayValueBtc = value; }
        }
        public double ProfitPerDayValue
        {

            get { return _profitPerDayValue; }
            set { _profitPerDayValue = value; }
        }
        public double ProfitAvgValue
        {
            get { return _profitAvgValue; }
            set { _profitAvgValue = value; }
        }

        public List<int> IncludedMiners
        {
            get { return _includedMiners; }
            set { _includedMiners = value; }
        }

        public List<int> IncludedGroups
        {
            get { return _includedGroups; }
            set { _includedGroups = value; }
        }

        public List<int> IncludedVirtualGroups
        {
            get { return _includedVirtualGroups; }
            set { _includedVirtualGroups = value; }
        }

        /// <summary>
        /// Sets the three revenue and three profit values to 0 and touches nothing else. Increment
        /// adds the per-day revenue and profit values, so hiding a group before it is folded into a
        /// total keeps its figures out of that total, while hiding the total afterwards zeroes the
        /// result whatever was added.
        /// </summary>
        public void HideFinancial()
        {
            RevenuePerDayValue = 0;
            RevenuePerDayValueBtc = 0;
            RevenueAvgValue = 0;

            ProfitPerDayValue = 0;
            ProfitPerDayValueBtc = 0;
            ProfitAvgValue = 0;
        }

        /// <summary>
        /// Adds other's counts, 5-second and ideal hashrate, power and ideal power, and per-day
        /// revenue and profit (BTC and non-BTC) onto this instance; for example, TotalCount 10 plus
        /// other's 5 gives 15. A null other throws NullReferenceException at the first read. The
        /// averages (TemperatureAvg, Hashrate24hAvg, RevenueAvgValue, ProfitAvgValue), the id, name
        /// and color, and the id lists are not changed.
        /// </summary>
        public void Increment(GroupModel other)
        {
            TotalCount += other.TotalCount;
            RunningCount += other.RunningCount;
            HashingCount += other.HashingCount;
            HashRate5sValue += other.HashRate5sValue;
            IdealHashrateValue += other.IdealHashrateValue;

            PowerUsageValue += other.PowerUsageValue;
            IdealPowerUsageValue += other.IdealPowerUsageValue;

            // Keeps the larger of the two maxima: 70 here and 75 in other leaves 75.
            if (other.TemperatureMax > TemperatureMax) TemperatureMax = other.TemperatureMax;

            // Keeps the smaller of the two lowest temperatures. An int field starts at 0, so on a
            // new instance that was never set this stays 0 against any positive reading, while an
            // instance seeded with 42 that meets other's 35 becomes 35.
            if (other.TemperatureLowest < TemperatureLowest) TemperatureLowest = other.TemperatureLowest;

            RevenuePerDayValueBtc += other.RevenuePerDayValueBtc;
            RevenuePerDayValue += other.RevenuePerDayValue;

            ProfitPerDayValueBtc += other.ProfitPerDayValueBtc;
            ProfitPerDayValue += other.ProfitPerDayValue;
        }
    }
}
