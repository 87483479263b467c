/*
 * Fires on fan speed, either as a percentage per GPU device or as raw RPM readings from Cgminer
 * type miners. Each mode compares against its own limit, inclusive of that limit, in the higher or
 * lower direction. Check returns the qualifying entries from the incoming list, and returns an
 * empty list while the application reports a recent start.
 */
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Status;
using System;
using System.Text;
using System.Linq;
using CaldeRia.App.Shared.Application;
using CaldeRia.Infrastructure.Contracts.Devices;
using CaldeRia.App.Shared.Mining;
using CaldeRia.App.Shared.Utils;
using GARVARO.Infrastructure;
using CaldeRia.Localization;

namespace CaldeRia.App.Shared.Rules.RuleTrigger
{
    [Serializable]
    public class FanSpeedTrigger : RuleTriggerBase
    {
        /// <summary>
        /// Properties keep their type defaults: Speed 0, RpmSpeed 0, percent mode and a lower-than
        /// comparison.
        /// </summary>
        public FanSpeedTrigger()
        {
            
        }

        public int Speed { get; set; }

        public bool TriggerIfHigher { get; set; }

        public bool IsRpm { get; set; }

        public int RpmSpeed { get; set; }

        public override string GetDescription()
        {
            string t = TriggerIfHigher ? Loc.GetString("LC_HIGHER") : Loc.GetString("LC_LOWER");
            return Loc.GetString("LC_FAN_SPEED") + ": " + t + " " + (IsRpm ? RpmSpeed.ToString() + " " + Loc.GetString("LC_RPM_UC") : Speed.ToString() + "%");
        }

        public override object Clone()
        {
            return new FanSpeedTrigger()
            {
                Speed = this.Speed,
                TriggerIfHigher = this.TriggerIfHigher,
                IsRpm = this.IsRpm,
                RpmSpeed = this.RpmSpeed
            };
        }

        public override TriggeredMinerList Check(TriggeredMinerList inputList)
        {
            TriggeredMinerList retList = new TriggeredMinerList();
            if (!ObjectContainer.Get<IApplContext>().RecentlyStarted())
            {
                foreach (var triggeredMiner in inputList)
                {
                    var miner = triggeredMiner.Miner;
                    // Percent mode looks only at GPU devices and needs a status that
                    // ValidateStatusUpdate accepts. The first GPU at or past Speed adds a message
                    // and the miner once, then the loop stops.
                    if (!IsRpm)
                    {
                        if (miner.ValidateStatusUpdate(false))
                        {
                            foreach (var devStatus in miner.StatusUpdate.DeviceStatusList)
                            {
                                if (devStatus.Type == DeviceType.GPU)
                                {

                                    var fsp = miner.GetEffectiveDeviceFanSpeed(devStatus);
                                    {
                                        if ((!TriggerIfHigher && fsp <= Speed) ||
                                        (TriggerIfHigher && fsp >= Speed))
                                        {
                                            triggeredMiner.AddMessage(miner.GetEffectiveDeviceName(devStatus) + " - " + Loc.GetStringColonSpace("LC_FAN_SPEED") + fsp + "%");
                                            retList.Add(triggeredMiner);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // RPM mode applies only to Cgminer type miners with at least one fan
                        // reading, and it adds no message.
                        if (miner.Type == MinerType.Cgminer && (miner.StatusUpdate?.StatsStatus?.FanRpmList?.Count > 0))
                        {
                            int maxRpm = miner.StatusUpdate.StatsStatus.FanRpmList.Max(d => d);
                            int minRpm = miner.StatusUpdate.StatsStatus.FanRpmList.Min(d => d);

                            // Higher-than compares the fastest fan and lower-than the slowest. For
                            // example, fans at 3000 and 4200 RPM with RpmSpeed 4000 fire a
                            // higher-than check through 4200.
                            if ((!TriggerIfHigher && minRpm <= RpmSpeed) ||
                                (TriggerIfHigher && maxRpm >= RpmSpeed))
                            {
                                retList.Add(triggeredMiner);
                            }
                        }
                    }
                }
            }

            return retList;
        }
    }
}
