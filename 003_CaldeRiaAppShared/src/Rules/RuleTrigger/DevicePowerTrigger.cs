/*
 * Picks out miners whose power draw is above or below a limit. The limit is either a fixed wattage
 * or a percentage of the power that the miner's profit profile gives for its current algorithm.
 * Check filters the incoming list and returns only the entries that pass. While the application
 * reports that it recently started, it returns an empty list. It also skips miners that are not
 * running, have no device status, or have not been up for some time. In per-device mode it
 * compares the highest or lowest device reading and attaches that device's name as a message; in
 * combined mode it compares the miner's total plus any extra power from the profile.
 */
using GARVARO.Infrastructure;
using System;
using System.Text;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Status;
using CaldeRia.Infrastructure.Contracts.Settings;
using CaldeRia.App.Shared.Application;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.ProfitSwitching;
using CaldeRia.Localization;

namespace CaldeRia.App.Shared.Rules.RuleTrigger
{
    [Serializable]
    public class DevicePowerTrigger : RuleTriggerBase
    {
        /// <summary>
        /// New triggers default to a 100 W limit that fires when usage is at or above it.
        /// </summary>
        public DevicePowerTrigger()
        {
            Power = 100;
            TriggerIfHigher = true;
        }

        public int Power { get; set; }

        /// <summary>
        /// When true, the miner's total power is compared instead of the individual device
        /// readings, and no device name is added to the entry.
        /// </summary>
        public bool AllCombined { get; set; }

        public bool TriggerIfHigher { get; set; }

        /// <summary>
        /// When true, the limit comes from GetProfilePower scaled by ProfilePowerPercentage, and
        /// Power is ignored.
        /// </summary>
        public bool CompareProfile { get; set; }
        public int ProfilePowerPercentage { get; set; }

        public override string GetDescription()
        {
            string type = TriggerIfHigher ? Loc.GetString("LC_HIGHER") : Loc.GetString("LC_LOWER");

            string valStr = string.Empty;
            if (CompareProfile)
            {
                valStr = Loc.GetStringColonSpace("LC_PROFILE") + type + " " + ProfilePowerPercentage.ToString() + "%";
            }
            else
            {                
                valStr = type + " " + Power.ToString() + "W";
            }

            return Loc.GetString("LC_POWER_USAGE_2") + ": " + valStr;
        }

        public override object Clone()
        {
            return new DevicePowerTrigger()
            {
                Power = this.Power,
                AllCombined = this.AllCombined,
                TriggerIfHigher = TriggerIfHigher,
                CompareProfile = CompareProfile,
                ProfilePowerPercentage = ProfilePowerPercentage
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
                    if (miner.IsRunningState)
                    {
                        if (miner.StatusUpdate?.DeviceStatusList != null && miner.IsUpAndRunningSomeTime())
                        {
                            // In per-device mode, usage ends as the lowest device reading and min
                            // as the highest; in combined mode both hold the same total. selectMin
                            // and selectMax keep the device indexes of those readings and stay 0
                            // when device 0 is the extreme.
                            int usage = 0;
                            int min = 0;

                            int selectMin = 0;
                            int selectMax = 0;

                            if (AllCombined)
                            {
                                usage = miner.GetPowerUsage();

                                var profitProfile = ObjectContainer.Get<IProfitProfileCM>().GetGenericProfile(miner.ProfitProfileId, miner.ProfitProfileType);
                                var effectiveProfile = ObjectContainer.Get<IProfitProfileCM>().GetEffectiveProfile(profitProfile);

                                // Extra power from the profile is added only when an effective
                                // profile exists and has AddPower set.
                                if (effectiveProfile != null && effectiveProfile.AddPower)
                                {
                                    usage += Convert.ToInt32(effectiveProfile.AdditionalPower);
                                }

                                min = usage;
                            }
                            else if (miner.StatusUpdate.DeviceStatusList.Count > 0)
                            {


                                usage = miner.GetEffectivePowerUsageInt(miner.StatusUpdate.DeviceStatusList[0]);
                                min = usage;

                                // Example: devices reading 150, 90 and 200 W leave usage 90 with
                                // selectMin 1 and min 200 with selectMax 2; a higher-than check
                                // against 180 then fires through 200 and names device 2.
                                for (int i = 1; i < miner.StatusUpdate.DeviceStatusList.Count; i++)
                                {
                                    var cUsage = miner.GetEffectivePowerUsageInt(miner.StatusUpdate.DeviceStatusList[i]);

                                    if (cUsage < usage)
                                    {
                                        usage = cUsage;
                                        selectMin = i;
                                    }

                                    if (cUsage > min)
                                    {
                                        min = cUsage;
                                        selectMax = i;
                                    }
                                }
                            }

                            int value = 0;
                            if (CompareProfile)
                            {
                                value = GetProfilePower(miner);
                            }
                            else
                            {
                                value = Power;
                            }                           

                            // A highest reading of zero is treated as no power data, so such
                            // miners never fire. Lower-than compares the lowest reading and
                            // higher-than the highest, both inclusive of the limit.
                            if (min > 0)
                            {                                
                                if ((!TriggerIfHigher && usage <= value) ||
                                    (TriggerIfHigher && min >= value))
                                {
                                    if (!AllCombined)
                                    {
                                        if (miner.StatusUpdate.DeviceStatusList.Count > 0 && min > 0)
                                        {
                                            // The device index chosen is the one whose reading
                                            // took part in the comparison that just passed.
                                            var devStatus = TriggerIfHigher ? miner.StatusUpdate.DeviceStatusList[selectMax] : miner.StatusUpdate.DeviceStatusList[selectMin];
                                            triggeredMiner.AddMessage(miner.GetEffectiveDeviceName(devStatus));
                                        }
                                    }

                                    retList.Add(triggeredMiner);
                                }
                            }
                        }                        
                    }
                }
            }

            return retList;
        }

        /// <summary>
        /// Starts from the effective power of the combined algorithm info for the miner's current
        /// algorithm. A per-algorithm setting in the profit profile overrides that value. The
        /// result is 0 when the profile, the algorithm or the combined info is missing.
        /// </summary>
        private int GetProfilePower(MinerBase miner)
        {
            int val = 0;

            var profit = ObjectContainer.Get<IProfitProfileCM>().GetGenericProfile(miner.ProfitProfileId, miner.ProfitProfileType);
            var algo = miner.GetCurrentAlgorithm();

            if (profit != null && algo != null)
            {               
                var com = ObjectContainer.Get<CaldeRia.Infrastructure.Mining.Currency.IAlgorithmManager>().GetCombinedAlgorithmInfo(algo, false);
                if (com != null)
                {
                    val = com.GetEffectivePower();
                    var aSett = profit.AlgorithmSettingsList.Find(d => d.Algorithm == algo);
                    if (aSett != null)
                    {
                        val = aSett.Power;
                    }
                }
            }

            // Integer arithmetic truncates: 1250 W at 33% gives 41250 / 100 = 412.
            return val * ProfilePowerPercentage / 100;
        }
    }
}
