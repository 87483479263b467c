using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using CaldeRia.App.Shared.Mining;
using CaldeRia.Infrastructure.Contracts.Miner;
using GARVARO.Infrastructure;

namespace CaldeRia.Components
{
    /// <summary>
    /// Keeps each miner's speed and device temperatures every five seconds for a day, for the
    /// dashboard's chart.
    /// </summary>
    internal sealed class SpeedHistory
    {
        private const int SampleSeconds = 5;
        private const int SamplesPerMinute = 60 / SampleSeconds;
        private const int MaxSamples = 24 * 60 * SamplesPerMinute;

        private readonly ConcurrentDictionary<int, List<SpeedSample>> history = new ConcurrentDictionary<int, List<SpeedSample>>();

        private event EventHandler Updated;

        public void Start(IShutdownToken shutdownToken)
        {
            new Thread(() =>
            {
                while (!shutdownToken.IsShuttingDown)
                {
                    try
                    {
                        Record(ObjectContainer.Get<IMinerCollection>().GetAllMiners());
                    }
                    catch (Exception ex)
                    {
                        Logger.LogException(ex, true, "SpeedHistory");
                    }
                    shutdownToken.SleepSecondsObserveShutdown(SampleSeconds);
                }
            }) { Name = "SpeedHistory", IsBackground = true }.Start();
        }

        /// <summary> Takes one sample of every miner that has a status. </summary>
        public void Record(List<MinerBase> miners)
        {
            foreach (MinerBase miner in miners)
            {
                var status = miner.StatusUpdate;
                if (status?.MinerStatus == null)
                    continue;
                var sample = new SpeedSample { Speed = status.MinerStatus.KHash5s };
                foreach (var device in status.DeviceStatusList ?? Enumerable.Empty<Infrastructure.Contracts.Status.DeviceStatus>())
                    sample.DeviceTemp[device.Name ?? device.ID.ToString()] = device.Temperature;
                List<SpeedSample> samples = history.GetOrAdd(miner.ID, id => new List<SpeedSample>());
                lock (samples)
                {
                    samples.Add(sample);
                    if (samples.Count > MaxSamples)
                        samples.RemoveAt(0);
                }
            }
            Updated?.Invoke(this, EventArgs.Empty);
        }

        /// <summary> The samples of the last minutes, oldest first; null for a miner with none. </summary>
        public List<SpeedSample> ewi(int minerId, int minutes)
        {
            List<SpeedSample> samples;
            if (!history.TryGetValue(minerId, out samples))
                return null;
            lock (samples)
            {
                int count = Math.Min(samples.Count, minutes * SamplesPerMinute);
                return samples.GetRange(samples.Count - count, count);
            }
        }

        /// <summary> Calls the handler after each round of samples. </summary>
        public void ewc(EventHandler handler)
        {
            Updated += handler;
        }
    }
}
