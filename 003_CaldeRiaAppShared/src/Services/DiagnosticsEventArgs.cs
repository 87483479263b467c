/*
 * Event data that pairs a miner with a diagnostics output string; both values stay settable after
 * construction.
 */
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Settings;
using System;

namespace CaldeRia.App.Shared.Services
{
    public class DiagnosticsEventArgs : EventArgs
    {
        public DiagnosticsEventArgs(MinerBase miner, string output)
        {
            this.Miner = miner;
            this.Output = output;
        }

        private MinerBase miner;
        public MinerBase Miner
        {
            get { return this.miner; }
            set { this.miner = value; }
        }

        private string output;
        public string Output
        {
            get { return this.output; }
            set { this.output = value; }
        }
    }
}
