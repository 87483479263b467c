/*
 * Declares one time-stamped sample: a miner status history record, a speed and a UTC time.
 */
using System;
using CaldeRia.Infrastructure.Contracts.Status;

namespace CaldeRia.ScriptInterface
{
    public interface IStatisticsEntry
    {
        MinerStatusHistory MinerStatus { get; set; }

        double Speed { get; set; }

        DateTime TimeUtc { get; set; }
    }
}
