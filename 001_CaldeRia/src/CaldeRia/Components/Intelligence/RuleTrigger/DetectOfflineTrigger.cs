/*
 * Decides which miners count as offline and returns them for the rule to act on. Check treats
 * peripheral and managed miners separately, and each gets a 90-second grace period after creation,
 * enabling or starting. It can then hold the result back until the interface has been disconnected
 * for Duration seconds. RuleTriggered marks triggered managed miners as manually stopped, and the
 * managed branch of Check reads that flag on later passes. Block automation in AppContext.Current
 * suppresses both the detection and the marking.
 */
using System;
using System.Collections.Generic;
using CaldeRia.Infrastructure.Contracts.Miner;
using GARVARO.Infrastructure;
using CaldeRia.Infrastructure.Contracts.System;

namespace CaldeRia.Components.Intelligence.RuleTrigger
{
    [Serializable]
    public class DetectOfflineTrigger : RuleTriggerBase
    {
        public DetectOfflineTrigger()
        {
            // By default 30 seconds of disconnection are required and remote host state is
            // ignored.
            SpecifyDuration = true;
            DetectRemoteOffline = false;
            Duration = 30;
        }


        public Boolean SpecifyDuration { get; set; }

        public Boolean DetectRemoteOffline { get; set; }

        public int Duration { get; set; }

        public override string GetDescription()
        {
            if (SpecifyDuration)
            {
                return Lang._2b48_20 + Duration + Lang.dur_k;
            }
            return Lang.work_interr_k;
        }

        public override object Clone()
        {
            return new DetectOfflineTrigger
                   {
                       SpecifyDuration = this.SpecifyDuration,
                       Duration = Duration,
                       DetectRemoteOffline=this.DetectRemoteOffline
                   };
        }

        public override List<MinerBase> Check(List<MinerBase> minerList)
        {
            List<MinerBase> triggerList = new List<MinerBase>();


            Boolean blockAutomationActive = AppContext.Current.IsBlockAutomation();

            foreach (MinerBase minerBase in minerList)
            {
                bool offline = false;

                
                // Peripheral miners are cast to ExternalMiner here, so the timestamps below come
                // from that type.
                if ((minerBase.Type == MinerType.Peripheral && minerBase.Enabled && !minerBase.IsRunningState && !blockAutomationActive))
                {
                    // A peripheral is offline only when both its creation and its enabling
                    // happened at least 90 seconds ago; a miner created or re-enabled within 90
                    // seconds is left alone.
                    if (!((DateTime.UtcNow- ((ExternalMiner)minerBase).CreatedTimeUtc).TotalSeconds < 90d || (DateTime.UtcNow- ((ExternalMiner)minerBase).EnabledTimeUtc).TotalSeconds < 90d))
                    {
                        offline = true;
                    }
                }

                else if (minerBase.Type == MinerType.Managed && !minerBase.IsRunningState && !blockAutomationActive && !AppContext.Current.GetMinerEngineService().IsGenericForApi(minerBase.EngineType))
                {
                    // This branch is reached only for managed miners whose engine is not generic
                    // for the API. They get 90 seconds from StartedUtc before being judged.
                    ManagedMiner managedMiner = minerBase as ManagedMiner;
                  
                    if (!((DateTime.UtcNow - managedMiner.StartedUtc).TotalSeconds < 90d))
                    {
                        // A manually stopped miner is not offline on this ground, though the
                        // remote-host test below can still mark it.
                        if (!managedMiner.IsManualStop)
                        {
                            offline = true;
                        }

                        // Applies only when DetectRemoteOffline is on and a host is attached.
                        if (DetectRemoteOffline && managedMiner.Host != null)
                        {
                            if (!managedMiner.Host.IsLocal && managedMiner.Host.ServiceStatus.State == ServiceState.Disconnected || managedMiner.Host.ServiceStatus.State == ServiceState.Unresponsive)
                            {
                                offline = true;
                            }
                        }
                    }
                }

                // Both operands are plain booleans, so & gives the same result as && here.
                if ((SpecifyDuration & offline))
                {
                    // Any of three cases cancels the offline verdict: GetDisconnectDuration() is
                    // below Duration, no disconnect time is recorded (DateTime.MaxValue), or the
                    // disconnect began less than Duration seconds ago. Example: with Duration 30
                    // and a disconnect at T, a check at T+20 gives T+30 > now, so the miner is
                    // only logged and not returned.
                    if (AppContext.Current.GetDisconnectDuration() < Duration || minerBase.InterfaceDisconnectedTimeUtc == DateTime.MaxValue || minerBase.InterfaceDisconnectedTimeUtc.AddSeconds(Duration) > DateTime.UtcNow)
                    {
                        string apiState = minerBase.ControlState != null ? minerBase.ControlState.ApiState.ToString() : "api_state=null";

                        Logger.LogInfo(Lang.s004_203a + minerBase.GetDescription() + Lang._2547_2d + minerBase.IsRunningState + Lang.api_mode_2d + apiState + Lang.first_offline_5f + minerBase.InterfaceDisconnectedTimeUtc);

                        offline = false;
                    }
                }

                // Still true here only when the grace-period and duration tests both passed.
                if (offline)
                {

                    string apiState = minerBase.ControlState != null ? minerBase.ControlState.ApiState.ToString() : "api_state=null";
                    Logger.LogInfo(Lang.Miner + minerBase.GetDescription() + Lang._2547_2d + minerBase.IsRunningState + Lang.api_mode_2d + apiState + Lang.passed_duration_2b + AppContext.Current.GetDisconnectDuration());
                    triggerList.Add(minerBase);
                }


            }
            
            return triggerList;
        }

        public override void RuleTriggered(List<MinerBase> triggeredMinerList)
        {
            // Only managed miners that are still not running get the flag, and only outside block
            // automation. Setting IsManualStop keeps later Check passes from marking them offline
            // through the not-manually-stopped path.
            foreach (MinerBase minerBase in triggeredMinerList)
            {
                if (minerBase.Type == MinerType.Managed &&
                    !minerBase.IsRunningState &&
                    !AppContext.Current.IsBlockAutomation())
                {

                    ((ManagedMiner)minerBase).IsManualStop = true;
                }
            }
        }

    }
}
