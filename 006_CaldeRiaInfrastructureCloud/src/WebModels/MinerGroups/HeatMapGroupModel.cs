/*
 * Carries one group cell of a heat map: id and name, hashrate with its ideal factor, current and
 * average temperatures and chip temperatures, miner counts, and a list of expression values. It
 * has no behaviour of its own; HeatMapModel keeps these cells in the rows of its Groups grid and
 * searches them by Id in ContainsGroup.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Cloud.WebModels.MinerGroups
{
    public class HeatMapGroupModel
    {
        int _id;
        string _name;
        
        double _hashRate;
        double _hashRateIdealFactor;

        int _temperature;
        int _chipTemperature;
        int _avgTemperature;
        int _avgChipTemperature;

        int _runningCount;
        /// <summary>
        /// HashingCount is the only nullable count, so it can be absent (null) while RunningCount
        /// and TotalCount always hold a number, 0 by default.
        /// </summary>
        int? _hashingCount;
        int _totalCount;

        /// <summary>
        /// Expressions holds nullable longs and is not created here, so the list itself is null
        /// until assigned.
        /// </summary>
        List<long?> _expressions;

        [DataMember(Name = "id")]
        public int Id
        {
            get { return _id; }
            set { _id = value; }
        }
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        public double Hashrate
        {
            get { return _hashRate; }
            set { _hashRate = value; }
        }
        public double HashrateIdealFactor
        {
            get { return _hashRateIdealFactor; }
            set { _hashRateIdealFactor = value; }
        }
        public int Temperature
        {
            get { return _temperature; }
            set { _temperature = value; }
        }
        public int ChipTemperature
        {
            get { return _chipTemperature; }
            set { _chipTemperature = value; }
        }
        public int AvgTemperature
        {
            get { return _avgTemperature; }
            set { _avgTemperature = value; }
        }
        public int AvgChipTemperature
        {
            get { return _avgChipTemperature; }
            set { _avgChipTemperature = value; }
        }

        public int RunningCount
        {
            get { return _runningCount; }
            set { _runningCount = value; }
        }
        public int? HashingCount
        {
            get { return _hashingCount; }
            set { _hashingCount = value; }
        }
        public int TotalCount
        {
            get { return _totalCount; }
            set { _totalCount = value; }
        }

        public List<long?> Expressions
        {
            get { return _expressions; }
            set { _expressions = value; }
        }
    }
}
