/*
 * Checks configured device properties against a value the user enters. These are GPU core or
 * memory clocks, or ASIC voltage, frequency or an extra text field. Check returns the subset of
 * the incoming miners with at least one matching device, and returns nothing while the application
 * reports a recent start. GPU checks read the clocks from the system status and add a message
 * naming the first matching GPU. ASIC checks run through CheckDevices over the device status list
 * with a comparison function for each property, and they add no message.
 */
using CaldeRia.App.Shared.Application;
using CaldeRia.App.Shared.Application.Localization;
using CaldeRia.App.Shared.Intelligence.Properties;
using CaldeRia.App.Shared.Mining;
using CaldeRia.App.Shared.Settings.Types;
using CaldeRia.App.Shared.Utils;
using CaldeRia.Infrastructure.Contracts.Devices;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Status;
using CaldeRia.Infrastructure.Contracts.Status.System;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;
using System;
using System.Text;
using CaldeRia.Localization;

namespace CaldeRia.App.Shared.Rules.RuleTrigger
{
    [Serializable]
    public class DevicePropertyTrigger : RuleTriggerBase
    {
        /// <summary>
        /// New triggers compare with less-than-or-equal unless configured otherwise.
        /// </summary>
        public DevicePropertyTrigger()
        {
            ValueCompareType = CompareOperationType.LessThanOrEquals;
        }

        /// <summary>
        /// Holds the comparison value as text. Numeric properties parse it with
        /// StringHelper.GetDoubleInput, while AsicAdditional compares against the text as entered.
        /// </summary>
        public string CompareWith { get; set; }

        public DevicePropertyType PropertyType { get; set; }

        public CompareOperationType ValueCompareType { get; set; }

        /// <summary>
        /// Returns an empty string for any property type not handled here, so the description then
        /// shows only the operator and value.
        /// </summary>
        public static string GetPropertyName(DevicePropertyType propertyType)
        {
            if (propertyType == DevicePropertyType.GpuCoreClock)
            {
                return Loc.GetString("LC_GPU_CLOCK");
            }
            else if (propertyType == DevicePropertyType.GpuMemoryClock)
            {
                return Loc.GetString("LC_MEMORY_CLOCK");
            }
            else if (propertyType == DevicePropertyType.AsicAdditional)
            {
                return Loc.GetStringColonSpace("LC_ASIC") + Loc.GetString("LC_OPTIONS");
            }
            else if (propertyType == DevicePropertyType.AsicVoltage)
            {
                return Loc.GetStringColonSpace("LC_ASIC") + Loc.GetString("LC_VOLTAGE");
            }
            else if (propertyType == DevicePropertyType.AsicFreq)
            {
                return Loc.GetStringColonSpace("LC_ASIC") + Loc.GetString("LC_FREQUENCY");
            }

            return string.Empty;
        }

        public override string GetDescription()
        {
            return Loc.GetString("LC_MEETS_DEVICE_PROPERTY") + ": " + GetPropertyName(this.PropertyType) + " " + LocHelper.Get(ValueCompareType) + " " + CompareWith;
        }

        public override object Clone()
        {
            return new DevicePropertyTrigger()
            {
                CompareWith = this.CompareWith,
                PropertyType = this.PropertyType,
                ValueCompareType = this.ValueCompareType
            };
        }

        public override TriggeredMinerList Check(TriggeredMinerList inputList)
        {
            TriggeredMinerList triggeredList = new TriggeredMinerList();
            if (!ObjectContainer.Get<IApplContext>().RecentlyStarted())
            {
                // Parsed once per check and reused for every GPU comparison.
                double input = StringHelper.GetDoubleInput(CompareWith);
                foreach (var triggeredMiner in inputList)
                {
                    var miner = triggeredMiner.Miner;
                    // GPU properties require a running miner and a non-null GPU status list in the
                    // system status.
                    if (PropertyType == DevicePropertyType.GpuCoreClock ||
                        PropertyType == DevicePropertyType.GpuMemoryClock)
                    {
                        var list = miner.StatusUpdate?.SystemStatus?.GpuStatusList;
                        if (miner.IsRunningState && list != null)
                        {
                            foreach (GpuStatus gpu in list)
                            {
                                // A GPU whose selected clock is null is compared as 0.
                                double gpuProp = 0;
                                if (PropertyType == DevicePropertyType.GpuCoreClock && gpu.CoreClock != null)
                                {
                                    gpuProp = gpu.CoreClock.Value;
                                }
                                else if (PropertyType == DevicePropertyType.GpuMemoryClock && gpu.MemoryClock != null)
                                {
                                    gpuProp = gpu.MemoryClock.Value;
                                }

                                // The first matching GPU adds one message and the miner once; the
                                // loop then stops, so a miner is never added twice.
                                if (CompareOperationProperties.CompareOperation(ValueCompareType, gpuProp, input))
                                {
                                    triggeredMiner.AddMessage(miner.GetEffectiveDeviceName(gpu) + " " + GetPropertyName(PropertyType) + ": " + gpuProp);
                                    triggeredList.Add(triggeredMiner);
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // ASIC properties do not check IsRunningState; CheckDevices gates only on
                        // miner type and the device list. Property types not handled here leave
                        // cont false, so the miner is dropped.
                        bool cont = false;
                        if (PropertyType == DevicePropertyType.AsicAdditional)
                        {
                            cont = CheckAsicAdditional(miner);
                        }
                        else if (PropertyType == DevicePropertyType.AsicVoltage)
                        {
                            cont = CheckAsicVoltage(miner);
                        }
                        else if (PropertyType == DevicePropertyType.AsicFreq)
                        {
                            cont = CheckAsicFreq(miner);
                        }

                        if (cont)
                        {
                            triggeredList.Add(triggeredMiner);
                        }
                    }
                }
            }
            return triggeredList;
        }

        private bool CheckAsicAdditional(MinerBase miner)
        {
            // Text comparison through CompareOperationContains against each device's Additional
            // value, using CompareWith unparsed.
            return CheckDevices(miner, (devStatus) =>
            {
                return CompareOperationPropertiesExtended.CompareOperationContains(ValueCompareType, devStatus.Additional, CompareWith);
            });
        }

        private bool CheckAsicVoltage(MinerBase miner)
        {
            double input = StringHelper.GetDoubleInput(CompareWith);

            return CheckDevices(miner, (d) =>
            {
                return CompareOperationProperties.CompareOperation(ValueCompareType, d.Voltage, input);
            });
        }

        private bool CheckAsicFreq(MinerBase miner)
        {
            double input = StringHelper.GetDoubleInput(CompareWith);

            return CheckDevices(miner, (d) =>
            {
                return CompareOperationProperties.CompareOperation(ValueCompareType, d.Frequency, input);
            });
        }

        /// <summary>
        /// Returns true as soon as any device satisfies checkPropFunc. Returns false for miners
        /// that are not Cgminer type or whose device list is null or empty.
        /// </summary>
        private bool CheckDevices(MinerBase miner, Func<DeviceStatus, bool> checkPropFunc)
        {
            bool cont = false;
            var list = miner.StatusUpdate?.DeviceStatusList;
            if (miner.Type == MinerType.Cgminer && list?.Count > 0)
            {
                foreach (var devStatus in list)
                {
                    if (checkPropFunc(devStatus))
                    {
                        cont = true;
                        break;
                    }
                }
            }

            return cont;
        }
    }
}
