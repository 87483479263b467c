/*
 * Reports miners that showed no hashing across a window of DurationSeconds, with separate uptime
 * rules for external miners and for managed ones. Check does nothing while the application is
 * recently started or has run no longer than DurationSeconds. It then samples each miner's
 * 5-second rate every 30 seconds across the window. A miner with no positive sample is still
 * reported only once its own uptime exceeds the window: the API or connection uptime for external
 * miners, or the system uptime and start time for managed ones. This leaves freshly booted or
 * restarted miners alone.
 */
using System;
using System.Text;
using CaldeRia.App.Shared.Application;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.System;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;
using CaldeRia.App.Shared.Mining;
using CaldeRia.Localization;

namespace CaldeRia.App.Shared.Rules.RuleTrigger
{
    [Serializable]
    public class DetectNotHashingTrigger : RuleTriggerBase
    {
        /// <summary>
        /// External miners must also be up longer than this many seconds, so their effective
        /// minimum is the larger of this value and DurationSeconds.
        /// </summary>
        private const int AsicMinerMinimumUptime = 300; // 5min

        public DetectNotHashingTrigger()
        {
            DurationSeconds = 10 * 60; // 10min
        }

        public int DurationSeconds { get; set; }

        public override string GetDescription()
        {
            return Loc.GetString("DES:RULE_NOT_HASHING");
        }

        public override object Clone()
        {
            return new DetectNotHashingTrigger() { DurationSeconds = this.DurationSeconds };
        }

        public override TriggeredMinerList Check(TriggeredMinerList inputList)
        {
            var triggeredMinerList = new TriggeredMinerList();

            if (!ObjectContainer.Get<IApplContext>().RecentlyStarted())
            {
                var secondsSinceStart = ObjectContainer.Get<IApplContext>().SecondsSinceStart();

                if (secondsSinceStart > DurationSeconds)
                {
                    foreach (var triggeredMiner in inputList)
                    {
                        var miner = triggeredMiner.Miner;

                        bool wasHashingInDuration = false;

                        // With the default of 600 this takes twenty readings, at offsets 0, 30,
                        // ..., 570, and one positive reading clears the miner. A DurationSeconds
                        // of zero or less takes no readings.
                        for (var sec = 0; sec < this.DurationSeconds; sec += 30)
                        {
                            if (MiningStats.GetKHash5s(miner, sec) > 0)
                            {
                                wasHashingInDuration = true;
                            }
                        }

                        var triggered = false;

                        if (!wasHashingInDuration)
                        {
                            if (miner.Type == MinerType.External)
                            {
                                // Falls back to -1 when any part of the status chain is null. An
                                // uptime below 2 on an authorized API connection is replaced by
                                // the seconds since InterfaceConnectedTimeUtc; otherwise a -1
                                // never exceeds the limits below.
                                int secondsSinceStart_ = miner?.StatusUpdate?.MinerStatus?.SecondsSinceStart ?? -1;

                                if (secondsSinceStart_ < 2 && miner != null && miner.ControlState?.ApiState == MinerApiState.ApiAuthorized)
                                {
                                    secondsSinceStart_ = SafeConvert.ToInt32(DateTime.UtcNow.Subtract(miner.InterfaceConnectedTimeUtc).TotalSeconds);
                                }

                                // The miner needs a bit of time to boot up, if we save it or restart miner this will be the case
                                if (secondsSinceStart_ > this.DurationSeconds && secondsSinceStart_ > AsicMinerMinimumUptime)
                                {
                                    triggered = true;
                                }
                            }
                            else
                            {
                                // A missing system status yields 0, which never exceeds
                                // DurationSeconds, so such a miner is not reported.
                                var windowsUptimeSeconds = miner.StatusUpdate?.SystemStatus?.WindowsUptimeSeconds ?? 0;
                                var mm = miner as ManagedMiner;

                                // Only a ManagedMiner that is not stopped and has Autostart set
                                // qualifies; any other non-external miner is never reported.
                                if (mm != null && miner?.ControlState?.State != MinerState.Stopped  && mm.Autostart && windowsUptimeSeconds > DurationSeconds)
                                {
                                    // This prevents miners to be restarted to quickly during the start up 
                                    // in case the system has been restarted.
                                    if (mm.StartedUtc.AddSeconds(DurationSeconds) < DateTime.UtcNow)
                                    {
                                        triggered = true;
                                    }
                                }
                            }
                        }

                        if (triggered)
                        {
                            triggeredMinerList.Add(triggeredMiner);
                        }
                    }
                }
            }
            return triggeredMinerList;
        }
    }
}
