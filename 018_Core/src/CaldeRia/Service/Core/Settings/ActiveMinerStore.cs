using System;
using System.Collections.Generic;
using System.Linq;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Status;

namespace CaldeRia.Service.Core.Settings
{
    /// <summary>
    /// One miner process the service started: its instance, process and executable.
    /// </summary>
    public class ActiveMiner
    {
        public int MinerId { get; set; }

        public int PID { get; set; }

        public string Executable { get; set; }

        /// <summary>
        /// The miner writes its console to console.log beside the executable.
        /// </summary>
        public bool IsTextConsole { get; set; }

        /// <summary>
        /// The second algorithm of a dual-mining run, else null.
        /// </summary>
        public string SecondaryAlgorithm { get; set; }

        public MinerProcessStatus ProcessStatus { get; set; } = new MinerProcessStatus();
    }

    /// <summary>
    /// The miners the service runs, by miner id.
    /// </summary>
    public class ActiveMinerStore
    {
        private readonly object syncRoot = new object();

        public List<ActiveMiner> ActiveMinerList { get; set; } = new List<ActiveMiner>();

        public ActiveMiner GetByMinerId(int minerId)
        {
            lock (syncRoot)
            {
                return ActiveMinerList.Find(active => active.MinerId == minerId);
            }
        }

        /// <summary>
        /// The entry of the miner, added when it has none.
        /// </summary>
        public ActiveMiner GetOrAdd(int minerId)
        {
            lock (syncRoot)
            {
                var active = ActiveMinerList.Find(item => item.MinerId == minerId);
                if (active == null)
                {
                    active = new ActiveMiner { MinerId = minerId };
                    ActiveMinerList.Add(active);
                }
                return active;
            }
        }

        public void RemoveMiner(MinerBase miner)
        {
            lock (syncRoot)
            {
                ActiveMinerList.RemoveAll(active => active.MinerId == miner.ID);
            }
        }

        public bool HasAnyWithInstanceId(int instanceId)
        {
            lock (syncRoot)
            {
                return ActiveMinerList.Any(active => active.ProcessStatus.InstanceId == instanceId);
            }
        }

        /// <summary>
        /// Seconds the miner's process has run; zero when it is not running.
        /// </summary>
        public int GetSecondsSinceStart(int minerId)
        {
            var active = GetByMinerId(minerId);
            if (active == null || active.PID == 0)
            {
                return 0;
            }
            return (int)(DateTime.UtcNow - active.ProcessStatus.StartedUtc).TotalSeconds;
        }

        /// <summary>
        /// Zero when the miner has no stored instance.
        /// </summary>
        public int GetInstanceIdForMinerId(int minerId)
        {
            return GetByMinerId(minerId)?.ProcessStatus.InstanceId ?? 0;
        }
    }
}
