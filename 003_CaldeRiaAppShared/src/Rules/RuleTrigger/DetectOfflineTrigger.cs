/*
 * Reports enabled miners whose process is not running after a 90-second grace period, and
 * optionally those whose remote host service is unavailable or paused. Check applies rules by
 * miner type and logs each report. With SpecifyDuration set, it holds back each hit until the
 * application and the miner's interface disconnection are both at least Duration seconds old, and
 * logs each suppression. Miner types other than External and Executable are never reported.
 * RuleTriggered then marks reported executable miners that are still stopped as manual-stop, which
 * stops the next Check from reporting them through the plain not-running path.
 */
using System;
using System.Text;
using CaldeRia.App.Shared.Application;
using CaldeRia.App.Shared.Intelligence.Rules;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.System;
using CaldeRia.Infrastructure.Engines;
using CaldeRia.Infrastructure.Engines.SoftwareDefs;
using GARVARO.Infrastructure;
using CaldeRia.Localization;

namespace CaldeRia.App.Shared.Rules.RuleTrigger
{
    [Serializable]
    public class DetectOfflineTrigger : RuleTriggerBase
    {
        /// <summary>
        /// Defaults hold back reports until 30 seconds after disconnection and leave remote-host
        /// detection off.
        /// </summary>
        public DetectOfflineTrigger()
        {
            SpecifyDuration = true;
            DetectRemoteOffline = false;
            Duration = 30; // 30s
        }

        public bool SpecifyDuration { get; set; }
        public bool DetectRemoteOffline { get; set; }

        public int Duration { get; set; }

        /// <summary>
        /// With SpecifyDuration off, only the leading text is returned, without the duration.
        /// </summary>
        public override string GetDescription()
        {
            if (SpecifyDuration)
            {
                return
                    Loc.GetStringColonSpace("DES:GENS_MINER_IS")
                    + Loc.GetStringParam("DES:RULE_OFFLINE", Duration);
            }
            else
            {
                return Loc.GetString("DES:GENS_MINER_IS");
            }
        }

        public override object Clone()
        {
            return new DetectOfflineTrigger() { SpecifyDuration = this.SpecifyDuration, Duration = this.Duration, DetectRemoteOffline = this.DetectRemoteOffline };
        }

        public override TriggeredMinerList Check(TriggeredMinerList inputList)
        {
            TriggeredMinerList triggeredMinerList = new TriggeredMinerList();

            var appContext = ObjectContainer.Get<IApplContext>();
            // Read once before the loop, so every miner in one call is judged against the same
            // value.
            var recentlyStarted = appContext.RecentlyStarted();

            foreach (var triggeredMiner in inputList)
            {
                var miner = triggeredMiner.Miner;
                bool triggered = false;

                // We exclude all miners since recently started, because this gives 
                // the miners some grace time when e.g. the service is being restarted
                // and the miners first boot up and connect.

                if (miner.Enabled == true && !recentlyStarted)
                {
                    // For external miners, both the creation time and the enabling time must be at
                    // least 90 seconds past, so re-enabling a miner starts its grace period again.
                    if (miner.Type == MinerType.External)
                    {
                        // If the process isn't running and if it's now the 
                        // first time this miner is being polled in aggregator
                        // it means he is crashed, because if aggregator is starting
                        // up it adds all enabled miners and gives it a bit of time
                        // to start. If we then check if the miner is running it will just
                        // return false as it's just taking too long to start, but if 
                        // at least 90 seconds are over then it's a real process crash.

                        if (!miner.IsRunningState
                            && (DateTime.UtcNow - ((ExternalMiner)miner).CreatedTimeUtc).TotalSeconds >= 90
                            && (DateTime.UtcNow - ((ExternalMiner)miner).EnabledTimeUtc).TotalSeconds >= 90)
                        {
                            triggered = true;
                        }
                    }
                    else if (miner.Type == MinerType.Executable)
                    {
                        if (!miner.IsRunningState)
                        {
                            var ibtmp = ObjectContainer.Get<IAppSoftwareDefinitionManager>();

                            // Engines for which IsGenericForApi returns true are never reported by
                            // this branch.
                            if (!ibtmp.IsGenericForApi(miner.EngineType))
                            {
                                var engineInfo = miner as ManagedMiner;

                                // StartedUtc must be at least 90 seconds past before either the
                                // manual-stop test or the remote-host test applies.
                                if ((DateTime.UtcNow - engineInfo.StartedUtc).TotalSeconds >= 90)
                                {
                                    // A miner already flagged IsManualStop, for example by
                                    // RuleTriggered below, is not reported just for not running.
                                    if (engineInfo.IsManualStop == false)
                                        triggered = true;

                                    if (DetectRemoteOffline == true && engineInfo.Host != null)
                                    {
                                        // A paused service triggers for local and remote hosts
                                        // alike, an unavailable one only for a non-local host.
                                        // This path can report a miner even when IsManualStop is
                                        // set.
                                        if ((!engineInfo.Host.IsLocal && engineInfo.Host.ServiceStatus.State == ServiceState.ServiceUnavailable)
                                            || engineInfo.Host.ServiceStatus.State == ServiceState.ServicePaused)
                                        {
                                            triggered = true;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    if (SpecifyDuration && triggered)
                    {
                        // Suppresses while the application has run under Duration seconds, or when
                        // the disconnect time is DateTime.MaxValue, or until Duration seconds
                        // after the disconnect. With Duration 30 and a disconnect at t=0, a check
                        // at t=20 is suppressed and one at t=31 passes.
                        if (appContext.SecondsSinceStart() < Duration || miner.InterfaceDisconnectedTimeUtc == DateTime.MaxValue || miner.InterfaceDisconnectedTimeUtc.AddSeconds(Duration) > DateTime.UtcNow)
                        {
                            string interfaceStateString = miner.ControlState == null ? "null" : miner.ControlState.ApiState.ToString();

                            Logger.LogInfo(
                    "DetectOfflineTrigger: Suppress since specify duration, miner: " + miner.GetDescription()
                    + ", IsRunning: " +
                    miner.IsRunningState.ToString()
                    + ", ApiState: " + interfaceStateString
                    + ", InterfaceDisconnectedTimeUtc: " + miner.InterfaceDisconnectedTimeUtc.ToString()
                        , null);
                            triggered = false;
                        }
                    }

                    if (triggered)
                    {
                        string interfaceStateString = miner.ControlState == null ? "null" : miner.ControlState.ApiState.ToString();

                        Logger.LogInfo(
                    "DetectOfflineTrigger: Miner offline, miner: " + miner.GetDescription()
                    + ", IsRunning: " +
                    miner.IsRunningState.ToString()
                    + ", ApiState: " + interfaceStateString
                    + ", SecondsSinceStart " + appContext.SecondsSinceStart()
                        , null);

                        triggeredMinerList.Add(triggeredMiner);
                    }
                }
            }
            return triggeredMinerList;
        }

        /// <summary>
        /// Receives the list that Check returned and repeats the RecentlyStarted test. Only
        /// executable miners that are still not running are flagged, so a miner that came back in
        /// the meantime keeps its state.
        /// </summary>
        public override void RuleTriggered(TriggeredMinerList triggeredMinerList)
        {
            foreach (var m in triggeredMinerList)
            {
                var miner = m.Miner;

                if (miner.Type == MinerType.Executable && !miner.IsRunningState && !ObjectContainer.Get<IApplContext>().RecentlyStarted())
                {
                    var engineInfo = miner as ManagedMiner;

                    Logger.LogMessage(miner.ToString() + ": indicated as manual-stop, because it's offline.");
                    engineInfo.IsManualStop = true;
                }
            }
        }
    }
}
