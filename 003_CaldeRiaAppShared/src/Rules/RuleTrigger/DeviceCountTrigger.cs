/*
 * Reports miners whose number of device entries fails a count test, either a fixed Count with a
 * chosen comparison or the miner's own ExpectedDeviceCount. Check skips everything while the
 * application is recently started and skips miners without a valid status update. Each report is
 * logged with the expected and the actual number.
 */
using System;
using System.Linq;
using System.Text;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.App.Shared.Settings.Types;
using GARVARO.Infrastructure;
using CaldeRia.App.Shared.Intelligence.Properties;
using CaldeRia.App.Shared.Application;
using CaldeRia.Localization;

namespace CaldeRia.App.Shared.Rules.RuleTrigger
{
    [Serializable]
    public class DeviceCountTrigger : RuleTriggerBase
    {
        public DeviceCountTrigger()
        {
            // Count stays 0 unless set, so a fresh trigger compares with LessThanOrEquals against
            // 0.
            ValueCompareType = CompareOperationType.LessThanOrEquals;
        }
        public int Count { get; set; }
        public CompareOperationType ValueCompareType { get; set; }
        public bool CompareWithMinerExpected { get; set; }
        public bool TriggerIfSameAsExpected { get; set; }

        public override string GetDescription()
        {
            string description = Loc.GetString("DES:RULE_DEVCOUNT") + ": ";
            // The expected-count modes ignore Count and ValueCompareType, and the text follows the
            // same precedence of flags as Check.
            if (CompareWithMinerExpected && TriggerIfSameAsExpected)
                description += Loc.GetString("DES:RULE_DEVCOUNT_E_1");
            else if (CompareWithMinerExpected && !TriggerIfSameAsExpected)
                description += Loc.GetString("DES:RULE_DEVCOUNT_E_2");
            else
                description += CompareOperationProperties.Instance.GetNameByType(ValueCompareType) + " " + Count.ToString();
            return description;
        }

        public override object Clone()
        {
            return new DeviceCountTrigger()
            {
                Count = this.Count,
                ValueCompareType = this.ValueCompareType,
                CompareWithMinerExpected = this.CompareWithMinerExpected,
                TriggerIfSameAsExpected = this.TriggerIfSameAsExpected
            };
        }

        public override TriggeredMinerList Check(TriggeredMinerList inputList)
        {
            var triggeredMinerList = new TriggeredMinerList();

            if (!ObjectContainer.Get<IApplContext>().RecentlyStarted())
            {
                foreach (var triggeredMiner in inputList)
                {
                    var miner = triggeredMiner.Miner;

                    if (miner.ValidateStatusUpdate(false))
                    {
                        // The actual count is the number of entries in DeviceStatusList, whatever
                        // their state.
                        var actualCount = miner.StatusUpdate.DeviceStatusList.Count;

                        bool triggered = false;

                        // -1 is only a placeholder: every path that sets triggered also sets
                        // expectedCount, so the logged number is always a real count.
                        int expectedCount = -1;

                        if (CompareWithMinerExpected)
                        {
                            // Only a ManagedMiner carries an expected count; any other miner never
                            // triggers in this mode.
                            var mm = miner as ManagedMiner;

                            // With ExpectedDeviceCount 6, an actual count of 6 triggers only when
                            // TriggerIfSameAsExpected is set, and 5 triggers only when it is not.
                            // A count above the expected one never triggers.
                            if (TriggerIfSameAsExpected && mm != null && actualCount == mm.ExpectedDeviceCount)
                            {
                                triggered = true;

                                expectedCount = mm.ExpectedDeviceCount;
                            }
                            else if (!TriggerIfSameAsExpected && mm != null && actualCount < mm.ExpectedDeviceCount)
                            {
                                triggered = true;

                                expectedCount = mm.ExpectedDeviceCount;
                            }
                        }
                        else
                        {
                            // Passes the actual count first and the configured Count second, and
                            // the result alone decides.
                            if (CompareOperationProperties.CompareOperation(ValueCompareType, actualCount, Count))
                            {
                                triggered = true;
                            }
                            expectedCount = Count;
                        }

                        if (triggered)
                        {
                            GARVARO.Infrastructure.Logger.LogInfo("Trigger Device Count " + (CompareWithMinerExpected.ToString()) + ", TriggerIfSameAsExpected " + (TriggerIfSameAsExpected.ToString()) + ": " + expectedCount.ToString() + " <> " + actualCount.ToString(), null);

                            triggeredMinerList.Add(triggeredMiner);
                        }
                    }
                }
            }

            return triggeredMinerList;
        }
    }
}
