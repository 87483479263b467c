/*
 * Reports miners that have at least one device whose hashrate is at or below, or at or above, a
 * threshold, optionally only after this has held for Duration seconds. The threshold is a fixed
 * Value scaled by its metric prefix. When the actual rate is compared with AsicIdealHashrate, it
 * is instead a percentage of each device's ideal hashrate. A RuleDurationCondition holds timing
 * state across calls. Check calls InitCheck once, then for each miner NextMiner, ConditionsMet for
 * each matching device, a read of ShouldTrigger, and FinalizeMiner. RestoreStateFrom carries that
 * state into a replacement instance.
 */
using System;
using System.Text;
using CaldeRia.Infrastructure.Contracts.Devices;
using CaldeRia.Infrastructure.Components;
using CaldeRia.Infrastructure.Contracts.Settings;
using CaldeRia.App.Shared.Intelligence.Rules;
using CaldeRia.App.Shared.Application;
using CaldeRia.App.Shared.Intelligence.Properties;
using CaldeRia.Localization;
using GARVARO.Infrastructure;

namespace CaldeRia.App.Shared.Rules.RuleTrigger
{
    [Serializable]
    public class DeviceHashrateTrigger : RuleTriggerBase
    {
        /// <summary>
        /// Clone does not copy this field, so a clone starts with a fresh instance until
        /// RestoreStateFrom hands over the original's.
        /// </summary>
        private RuleDurationCondition ruleDurationCondition = new RuleDurationCondition();

        public DeviceHashrateTrigger()
        {
            this.Duration = 30;
        }

        public double Value { get; set; }
        public MetricPrefix Metric { get; set; }
        public bool IgnoreZero { get; set; }
        public bool TriggerIfHigher { get; set; }
        public HashrateSource HashrateSource { get; set; }
        public DeviceComparePropertyType ComparePropertyType { get; set; }
        /// <summary>
        /// Used only in the actual-versus-ideal percentage mode, where 100 means the full ideal
        /// rate.
        /// </summary>
        public int Percent { get; set; } = 100;

        public bool SpecifyDuration { get; set; }
        public int Duration { get; set; }

        public override string GetDescription()
        {
            var opDescription = TriggerIfHigher ?
                Loc.GetStringColonSpace("DES:RULE_HASHRATE_TRIGIFHIGHER") : Loc.GetStringColonSpace("DES:RULE_HASHRATE_TRIG");

            // Shows the percentage instead of Value under the same condition that switches Check
            // to percentage mode.
            var percent = (HashrateSource == HashrateSource.Actual && ComparePropertyType == DeviceComparePropertyType.AsicIdealHashrate) ?
                Percent.ToString() + "%" :
                NumberFormatHelper.FormatHashRate(Value, Metric);

            var hrSource = (HashrateSource == HashrateSource.Actual ? Loc.GetStringColonSpace("DES:DEV_HASHRATE_DIFF") + Loc.GetString("LBL:DEV_HASHRATE_ACTUAL") : Loc.GetString("LBL:DEV_HASHRATE_IDEAL"));

            return hrSource + ", " + opDescription + percent;
        }

        public override object Clone()
        {
            return new DeviceHashrateTrigger()
            {
                ID = this.ID,
                Value = this.Value,
                Metric = this.Metric,
                IgnoreZero = this.IgnoreZero,
                TriggerIfHigher = this.TriggerIfHigher,
                HashrateSource = this.HashrateSource,
                ComparePropertyType = this.ComparePropertyType,
                Percent = this.Percent,
                SpecifyDuration = this.SpecifyDuration,
                Duration = this.Duration
            };
        }

        public override void RestoreStateFrom(RuleTriggerBase original)
        {
            DeviceHashrateTrigger originalTrigger = original as DeviceHashrateTrigger;
            if (originalTrigger != null)
            {
                // Shares the original's object rather than copying it, so both triggers then
                // update the same timing state. An original of another type leaves the state
                // untouched.
                this.ruleDurationCondition = originalTrigger.ruleDurationCondition;
            }
        }

        public override TriggeredMinerList Check(TriggeredMinerList inputList)
        {
            TriggeredMinerList triggeredMinerList = new TriggeredMinerList();

            // Called before the RecentlyStarted test, so the duration settings are applied even on
            // calls that check no miners.
            this.ruleDurationCondition.InitCheck(SpecifyDuration, this.Duration);

            if (!ObjectContainer.Get<IApplContext>().RecentlyStarted())
            {
                foreach (var triggeredMiner in inputList)
                {
                    var miner = triggeredMiner.Miner;

                    // Called for every miner, including those with an invalid status update, so it
                    // stays paired with FinalizeMiner at the end of the loop.
                    this.ruleDurationCondition.NextMiner();

                    if (miner.ValidateStatusUpdate(false))
                    {
                        var log = new System.Text.StringBuilder();

                        foreach (var statusEntry in miner.StatusUpdate.DeviceStatusList)
                        {
                            // Computed inside the device loop because percentage mode overwrites
                            // value for each device.
                            double value = NumberFormatHelper.UseMetricPrefix(Metric) * Value;


                            double thisValueHashRate = 0;
                            if (HashrateSource == HashrateSource.Actual)
                            {
                                // The 5-second rate is multiplied by 1000 before the comparison.
                                thisValueHashRate = statusEntry.KHash5s * 1000;
                            }
                            else if (HashrateSource == HashrateSource.Ideal)
                            {
                                // With the Ideal source, a device without IdealHash is compared as
                                // 0.
                                if (statusEntry.IdealHash != null)
                                    thisValueHashRate = statusEntry.IdealHash.Value;
                            }

                            var triggerBasedOnPercentage = false;

                            if (HashrateSource == HashrateSource.Actual && ComparePropertyType == DeviceComparePropertyType.AsicIdealHashrate)
                            {
                                // In percentage mode, a device without IdealHash is skipped rather
                                // than compared.
                                if (statusEntry.IdealHash == null)
                                    continue;

                                // An ideal rate of 10e12 with Percent 90 gives a threshold of
                                // 9e12, so a device at 8e12 matches when TriggerIfHigher is off.
                                value = statusEntry.IdealHash.Value * this.Percent / 100;
                                triggerBasedOnPercentage = true;
                            }

                            // True when the device reads exactly 0 and IgnoreZero is set, and then
                            // no match happens in either direction.
                            var triggered_if_lower = thisValueHashRate == 0 && IgnoreZero == true;

                            // Both comparisons include equality, so a device exactly at the
                            // threshold matches in either direction.
                            var thisOperationTrigger =
                                (!TriggerIfHigher && thisValueHashRate <= value && !triggered_if_lower)
                                || (TriggerIfHigher && thisValueHashRate >= value && !triggered_if_lower);

                            if (thisOperationTrigger)
                            {
                                if (triggerBasedOnPercentage)
                                {
                                    log.AppendLine(statusEntry.ID.ToString() + ", " + statusEntry.Name + ", " + NumberFormatHelper.FormatHashRate(thisValueHashRate)
                                          + " < Percent: " + NumberFormatHelper.FormatHashRate(statusEntry.IdealHash.Value)
                                           + ", Percent " + this.Percent
                                           + ", Type: " + statusEntry.Type.ToString()
                                          );
                                }
                                else
                                {
                                    log.AppendLine(statusEntry.ID.ToString() + ", " + statusEntry.Name + ", " + NumberFormatHelper.FormatHashRate(thisValueHashRate) + ", Type: " + statusEntry.Type.ToString());
                                }

                                triggeredMiner.AddMessage(miner.GetEffectiveDeviceName(statusEntry) + ": " + NumberFormatHelper.FormatHashRate(thisValueHashRate));
                                // Each matching device reports the miner again, and ShouldTrigger
                                // below decides from the accumulated state.
                                this.ruleDurationCondition.ConditionsMet(miner.ID);
                            }
                        }

                        // The miner is added at most once per call. The device messages above stay
                        // on the triggered miner even when this test adds nothing.
                        if (ruleDurationCondition.ShouldTrigger)
                        {
                            GARVARO.Infrastructure.Logger.LogInfo("Hashrate Trigger (" + NumberFormatHelper.FormatHashRate(this.Value, this.Metric) + ") Devices:\r\n" + log.ToString().Trim(), null);

                            triggeredMinerList.Add(triggeredMiner);
                        }
                    }

                    this.ruleDurationCondition.FinalizeMiner(miner.ID);
                }
            }

            return triggeredMinerList;
        }
    }
}
