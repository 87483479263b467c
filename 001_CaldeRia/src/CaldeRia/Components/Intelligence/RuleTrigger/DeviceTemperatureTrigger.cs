/*
 * Flags miners whose hottest device or chip temperature meets a configurable comparison against
 * Temperature. The reading source and the operator are settings. CompareOperationRegistry does the
 * comparison, and the PropertiesBase registry supplies the operator text for the description.
 * Block automation turns the check off, and firing takes no follow-up action.
 */
using CaldeRia.Components.Intelligence.Properties;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Status;
using GARVARO.Infrastructure;
using System;
using System.Collections.Generic;

namespace CaldeRia.Components.Intelligence.RuleTrigger
{
    [Serializable]
    public class DeviceTemperatureTrigger : RuleTriggerBase
    {
        public DeviceTemperatureTrigger()
        {
            // With the defaults, a miner matches when its device maximum reaches 96 degrees
            // Celsius or more.
            Temperature = 96;
            Source = DeviceTemperatureSource.Standard;
            OperationType = CompareOperationType.GreaterThanOrEquals;
        }

        public int Temperature { get; set; }

        public DeviceTemperatureSource Source { get; set; }

        public CompareOperationType OperationType { get; set; }

        public override string GetDescription()
        {
            // The Standard source uses the equipment text, and any other source uses the chip
            // text.
            var what = this.Source == DeviceTemperatureSource.Standard
                ? Lang.equipment
                : Lang.chip;

            String description;
            description = what + PropertiesBase<CompareOperationItem, CompareOperationType, CompareOperationRegistry>.GetInstance().GetDescription(this.OperationType) + Lang._23c3_20 + Temperature + Lang.Degree_Celsius;

            return description;
        }


        public override object Clone()
        {
            return new DeviceTemperatureTrigger()
            {
                Temperature = this.Temperature,
                Source = this.Source,
                OperationType = this.OperationType,
            };
        }

        public override List<MinerBase> Check(List<MinerBase> minerList)
        {
            List<MinerBase> triggerList = new List<MinerBase>();

            if (!AppContext.Current.IsBlockAutomation())
            {

                foreach (MinerBase miner in minerList)
                {
                    // Unlike the device-list triggers, no status-update validation happens first;
                    // a reading of zero or below is taken as no data.
                    int actualTemperature = this.Source == DeviceTemperatureSource.Standard ? miner.GetDeviceMaxTemperature() : miner.GetChipMaxTemperature();

                    // Skips a miner without a positive reading, so a "less than" rule never fires
                    // on missing readings.
                    if (actualTemperature > 0)
                    {
                        // The measured value goes first and the setting second. With the defaults,
                        // 97 >= 96 matches and 95 does not.
                        if (CompareOperationRegistry.CompareByOperationType(this.OperationType, actualTemperature, this.Temperature))
                        {
                            triggerList.Add(miner);
                        }
                    }
                }

            }
            return triggerList;
        }
        
        public override void RuleTriggered(List<MinerBase> triggeredMinerList)
        {

        }

    }
}
