/*
 * Carries one miner cell of a heat map: id, name and worker name, pool, ASIC description,
 * dead-device count, hashrate with its ideal factor, temperatures, and a list of expression
 * strings. It has no behaviour of its own; HeatMapModel holds these cells in the rows of its Map
 * grid.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Cloud.WebModels.MinerGroups
{
    public class HeatMapMinerModel
    {
        int _id;
        string _name;
        string _workerName;
        /// <summary>
        /// Hashrate and both temperatures are nullable, so a miner can report none of them, whereas
        /// HashrateIdealFactor is a plain double that reads 0 when unset.
        /// </summary>
        double? _hashRate;
        double _hashRateIdealFactor;

        int? _temperature;
        int? _chipTemperature;

        string _pool;
        string _asicDescription;

        int _deadDeviceCount;
        /// <summary>
        /// These expressions are strings, unlike the nullable longs on the group cell; the list is
        /// null until assigned.
        /// </summary>
        List<string> _expressions;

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
        public string WorkerName
        {
            get { return _workerName; }
            set { _workerName = value; }
        }
        public double? Hashrate
        {
            get { return _hashRate; }
            set { _hashRate = value; }
        }
        public double HashrateIdealFactor
        {
            get { return _hashRateIdealFactor; }
            set { _hashRateIdealFactor = value; }
        }
        public int? Temperature
        {
            get { return _temperature; }
            set { _temperature = value; }
        }
        public int? ChipTemperature
        {
            get { return _chipTemperature; }
            set { _chipTemperature = value; }
        }
        public string Pool
        {
            get { return _pool; }
            set { _pool = value; }
        }
        public string AsicDescription
        {
            get { return _asicDescription; }
            set { _asicDescription = value; }
        }

        public int DeadDeviceCount
        {
            get { return _deadDeviceCount; }
            set { _deadDeviceCount = value; }
        }

        public List<string> Expressions
        {
            get { return _expressions; }
            set { _expressions = value; }
        }
    }
}
