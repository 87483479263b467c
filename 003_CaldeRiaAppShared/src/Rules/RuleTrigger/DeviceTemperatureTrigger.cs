/*
 * Fires when a chosen temperature reading crosses a threshold. The reading is the highest or
 * lowest sample from device, chip, memory or hotspot temperatures. It can also require the
 * condition to hold for a set duration. A RuleDurationCondition instance keeps that timing state
 * across checks. RestoreStateFrom moves the instance into a new trigger object so the timing
 * survives a replacement. Check walks the incoming miners, reports each met condition to the
 * duration tracker, and asks it whether the miner should fire. When a device can be located, it
 * adds that device's name and temperature as a message.
 */
using CaldeRia.App.Shared.Application;
using CaldeRia.App.Shared.Application.Localization;
using CaldeRia.App.Shared.Intelligence.Properties;
using CaldeRia.App.Shared.Intelligence.Rules;
using CaldeRia.App.Shared.Mining;
using CaldeRia.App.Shared.Settings.Types;
using CaldeRia.Infrastructure.Contracts.Devices;
using CaldeRia.Infrastructure.Contracts.Miner;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;
using System;
using CaldeRia.Localization;

namespace CaldeRia.App.Shared.Rules.RuleTrigger
{
    [Serializable]
    public class DeviceTemperatureTrigger : RuleTriggerBase
    {
        /// <summary>
        /// Tracks per miner how long the condition has held when SpecifyDuration is on. Clone does
        /// not copy it; it passes between instances only through RestoreStateFrom.
        /// </summary>
        private RuleDurationCondition ruleDurationCondition = new RuleDurationCondition();

        /// <summary>
        /// By default the trigger fires when the hottest device reaches 96 °C or more. Duration
        /// starts at 30 but counts only when SpecifyDuration is set.
        /// </summary>
        public DeviceTemperatureTrigger()
        {
            Temperature = 96;
            Source = DeviceTemperatureSource.Device;
            OperationType = CompareOperationType.GreaterThanOrEquals;
            SampleType = TemperatureSampleType.Max;
            Duration = 30;
        }

        public int Temperature { get; set; }

        public DeviceTemperatureSource Source { get; set; }

        public CompareOperationType OperationType { get; set; }

        public TemperatureSampleType SampleType { get; set; }

        public bool SpecifyDuration { get; set; }

        public int Duration { get; set; }

        public override string GetDescription()
        {
            string source;
            if (Source == DeviceTemperatureSource.Device)
            {
                source = Loc.GetStringColonSpace("LC_DEVICE");
            }
            else if (Source == DeviceTemperatureSource.Chip)
            {
                source = Loc.GetStringColonSpace("LC_CHIP");
            }
            else if (Source == DeviceTemperatureSource.Memory)
            {
                source = Loc.GetStringColonSpace("LC_MEMORY");
            }
            else
            {
                source = Loc.GetStringColonSpace("LC_HOTSPOT");
            }

            return source + CompareOperationProperties.Instance.GetNameByType(OperationType) + " " + Loc.GetStringParam("LC_DEGREES_N_C", Temperature);
        }

        public override object Clone()
        {
            return new DeviceTemperatureTrigger()
            {
                ID = this.ID,
                Temperature = this.Temperature,
                Source = this.Source,
                OperationType = this.OperationType,
                SpecifyDuration = this.SpecifyDuration,
                Duration = this.Duration,
                SampleType = SampleType
            };
        }

        /// <summary>
        /// Takes over the duration tracker of the instance being replaced, so a copy made by Clone
        /// keeps the timing already collected. If original is another trigger type, the current
        /// tracker is kept.
        /// </summary>
        public override void RestoreStateFrom(RuleTriggerBase original)
        {
            var orig = original as DeviceTemperatureTrigger;
            if (orig != null)
            {
                ruleDurationCondition = orig.ruleDurationCondition;
            }
        }

        public override TriggeredMinerList Check(TriggeredMinerList inputList)
        {
            TriggeredMinerList retList = new TriggeredMinerList();
            // Calls on ruleDurationCondition follow a fixed order: InitCheck once per check, then
            // NextMiner, an optional ConditionsMet, ShouldTrigger and FinalizeMiner for each miner
            // in turn. ShouldTrigger is read for every miner, running or not.
            ruleDurationCondition.InitCheck(this.SpecifyDuration, this.Duration);

            if (!ObjectContainer.Get<IApplContext>().RecentlyStarted())
            {
                foreach (var triggeredMiner in inputList)
                {
                    var miner = triggeredMiner.Miner;
                    ruleDurationCondition.NextMiner();
                    // selectIndex stays -1 and selectTemp stays 0 for miners that are not running,
                    // or when Source matches no branch, so no device message is built.
                    int selectIndex = -1;
                    int selectTemp = 0;
                    if (miner.IsRunningState)
                    {
                        var temps = miner.GetDeviceTemperatures();
                        var tempsChip = miner.GetChipTemperatures();
                        var tempsMemory = miner.GetDeviceMemoryTemperatures();
                        var tempsHotspot = miner.GetDeviceHotspotTemperatures();

                        if (Source == DeviceTemperatureSource.Device)
                        {
                            // Example: device temperatures 70, 97 and 85 with SampleType Max give
                            // selectTemp 97 and selectIndex 1; with the default 96 and
                            // GreaterThanOrEquals the condition is met.
                            selectTemp = SampleType == TemperatureSampleType.Max ? temps.Max : temps.Min;
                            selectIndex = SampleType == TemperatureSampleType.Max ? temps.GetMaxIndex() : temps.GetMinIndex();
                        }
                        else if (Source == DeviceTemperatureSource.Chip)
                        {
                            selectTemp = SampleType == TemperatureSampleType.Max ? tempsChip.Max : tempsChip.Min;
                            selectIndex = SampleType == TemperatureSampleType.Max ? tempsChip.GetMaxIndex() : tempsChip.GetMinIndex();
                        }
                        else if (Source == DeviceTemperatureSource.Memory)
                        {
                            selectTemp = SampleType == TemperatureSampleType.Max ? tempsMemory.Max : tempsMemory.Min;
                            selectIndex = SampleType == TemperatureSampleType.Max ? tempsMemory.GetMaxIndex() : tempsMemory.GetMinIndex();
                        }
                        else if (Source == DeviceTemperatureSource.Hotspot)
                        {
                            selectTemp = SampleType == TemperatureSampleType.Max ? tempsHotspot.Max : tempsHotspot.Min;
                            selectIndex = SampleType == TemperatureSampleType.Max ? tempsHotspot.GetMaxIndex() : tempsHotspot.GetMinIndex();
                        }

                        // Zero readings count as missing and never match, except that a 0 °C limit
                        // with GreaterThanOrEquals still matches a zero reading.
                        if ((selectTemp > 0 && CompareOperationProperties.CompareOperation(OperationType, selectTemp, Temperature)) ||
                            (selectTemp == 0 && Temperature == 0 && OperationType == CompareOperationType.GreaterThanOrEquals))
                        {
                            ruleDurationCondition.ConditionsMet(miner.ID);
                        }
                    }

                    if (ruleDurationCondition.ShouldTrigger)
                    {
                        if (selectIndex >= 0)
                        {
                            // The index comes from a temperature list, so it is checked against
                            // the length of the device status list before the device is named.
                            if (miner.StatusUpdate?.DeviceStatusList?.Count > selectIndex)
                            {
                                triggeredMiner.AddMessage(miner.GetEffectiveDeviceName(miner.StatusUpdate?.DeviceStatusList[selectIndex]) + " - " + Loc.GetStringColonSpace(Source == DeviceTemperatureSource.Device ? "LC_DEVICE" : Source == DeviceTemperatureSource.Chip ? "LC_CHIP" : Source == DeviceTemperatureSource.Memory ? "LC_MEMORY" : "LC_HOTSPOT") + Loc.GetStringParam("LC_DEGREES_N_C", selectTemp));
                            }
                        }
                            
                        retList.Add(triggeredMiner);
                    }

                    ruleDurationCondition.FinalizeMiner(miner.ID);
                }
            }

            return retList;
        }
    }
}
