/*
 * Event data for a benchmark update: the measured hash rate, the miner it belongs to, and a flag
 * marking the update as partial.
 */
using System;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Settings;

namespace CaldeRia.App.Shared.Services
{
    public class BenchmarkEventArgs : EventArgs
    {
        /// <summary>
        /// All three values can be replaced after construction through the public setters.
        /// </summary>
        public BenchmarkEventArgs(HashRate hashRate, MinerBase miner, bool isPartialUpdate)
        {
            this.HashRate = hashRate;
            this.Miner = miner;
            this.IsPartialUpdate = isPartialUpdate;
        }

        private HashRate hashRate;
        public HashRate HashRate
        {
            get { return this.hashRate; }
            set { this.hashRate = value; }
        }
                
        private MinerBase miner;
        public MinerBase Miner
        {
            get { return this.miner; }
            set { this.miner = value; }
        }

        private bool isPartialUpdate;
        public bool IsPartialUpdate
        {
            get { return this.isPartialUpdate; }
            set { this.isPartialUpdate = value; }
        }
    }
}
