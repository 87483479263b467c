/*
 * Declares one evaluator that builds a display string from a miner's status, device list, stats,
 * config, system and ASIC status, with an IProgressMiningHelper for derived values.
 */
using System.Collections.Generic;
using System.Reflection;
using CaldeRia.Infrastructure.Contracts.Status;
using CaldeRia.Infrastructure.Contracts.Status.System;

namespace CaldeRia.ScriptInterface.ProgressField
{
    [Obfuscation(Feature = "renaming", Exclude = true, ApplyToMembers = true)]
    public interface IProgressEval
    {
        string Get(MinerStatus status, List<DeviceStatus> deviceStatusList, StatsStatus stats, ConfigStatus config, SystemStatus system, AsicStatus asic, IProgressMiningHelper miningHelper);
    }
}
