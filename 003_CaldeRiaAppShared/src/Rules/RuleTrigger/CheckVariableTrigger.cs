/*
 * Triggers miners from a named rule variable. The variable is read from the global rule data in
 * ConfigData or from each miner's own RuleData. In compare mode the variable and Value are
 * compared as numbers when both parse as long. Otherwise only Equals and NotEquals can trigger,
 * using a case-insensitive string match. In change mode the instance remembers the last value
 * between calls, one for the global scope or one per miner id, so the first Check only records
 * values and later calls report changes.
 */
using System;
using System.Collections.Concurrent;
using System.Text;
using CaldeRia.App.Shared.Intelligence.Properties;
using CaldeRia.App.Shared.Settings;
using CaldeRia.App.Shared.Settings.Types;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Localization;
using GARVARO.Infrastructure;

namespace CaldeRia.App.Shared.Rules.RuleTrigger
{
    [Serializable]
    public class CheckVariableTrigger : RuleTriggerBase
    {
        public CheckVariableTrigger()
        {
        }

        #region get/set

        public string Name { get; set; }

        public CompareOperationType OperationType { get; set; }

        public string Value { get; set; }

        /// <summary>
        /// use global (manager) variable or local (miner specific) variable
        /// </summary>
        public bool IsGlobalScope { get; set; }

        /// <summary>
        /// trigger if value changed
        /// </summary>
        public bool TriggerOnChange { get; set; }

        /// <summary>
        /// The last global value seen. It stays null until the first global change check, which
        /// means no baseline exists yet.
        /// </summary>
        private string GlobalLastValue { get; set; }

        /// <summary>
        /// The last local value for each miner id, kept across Check calls.
        /// </summary>
        private readonly ConcurrentDictionary<int, string> minerLastValue = new ConcurrentDictionary<int, string>();
        #endregion

        #region RuleTriggerBase Members

        public override string GetDescription()
        {
            string value;
            if (TriggerOnChange)
            {
                value = Loc.GetString("TriggerOnChange");
            }
            else
            {
                value = CompareOperationProperties.Instance.GetNameByType(OperationType) + " " + Value;
            }

            string retVal =
                Loc.GetStringColonSpace("Variable") +
                Name + " " +
                value;

            return retVal;
        }


        /// <summary>
        /// Copies the settings only. The copy starts with no remembered values, so its first change
        /// check just sets a baseline.
        /// </summary>
        public override object Clone()
        {
            return new CheckVariableTrigger
            {
                Name = Name,
                OperationType = OperationType,
                Value = Value,
                IsGlobalScope = IsGlobalScope,
                TriggerOnChange = TriggerOnChange,
            };
        }

        public override TriggeredMinerList Check(TriggeredMinerList inputList)
        {
            TriggeredMinerList triggeredMinerList = new TriggeredMinerList();
            // An empty Name triggers no miner.
            if (string.IsNullOrEmpty(Name))
            {
                return triggeredMinerList;
            }
            var configData = ObjectContainer.Get<ConfigData>();

            // Declared outside the loop. Once the global value is seen to change, every later
            // miner in the same call triggers too, even though GlobalLastValue already holds the
            // new value by then.
            bool isChanged = false;

            foreach (var triggeredMiner in inputList)
            {
                var miner = triggeredMiner.Miner;

                // In global scope every miner reads the same value. In local scope each miner
                // reads its own RuleData.
                string lastValue = (IsGlobalScope
                    ? configData.GlobalRuleData
                    : miner.RuleData).GetValue(Name);

                bool triggers = false;
                if (TriggerOnChange)
                {
                    if (IsGlobalScope)
                    {
                        // The first reading only records the value; a change is detected from the
                        // second check on. An unset value is stored as empty.
                        if (GlobalLastValue != null && GlobalLastValue != (lastValue ?? string.Empty))
                        {
                            isChanged = true;
                        }

                        if (isChanged)
                        {
                            triggers = true;
                        }

                        GlobalLastValue = lastValue ?? string.Empty;
                    }
                    else
                    {
                        var minerId = miner.ID;
                        if (minerLastValue.TryGetValue(minerId, out string formerValue))
                        {
                            if (lastValue != formerValue)
                            {
                                triggers = true;
                            }
                        }

                        // The first sighting of a miner only stores its value. For example, values
                        // "a" and then "b" over two calls trigger on the second call. A null is
                        // stored as null, whereas the global path stores it as empty.
                        minerLastValue[minerId] = lastValue;
                    }
                }
                else
                {
                    // For example, a variable of "5" with Value "7" and LessThanOrEquals triggers.
                    // If either side is not a whole number, the string path below is used instead.
                    if (long.TryParse(lastValue, out long lastValueLong) && long.TryParse(Value, out long valueLong))
                    {
                        if (CompareOperationProperties.CompareOperation(OperationType, lastValueLong, valueLong))
                        {
                            triggers = true;
                        }
                    }
                    else
                    {
                        bool equals = string.Equals(lastValue, Value, StringComparison.OrdinalIgnoreCase);
                        // Any other operation never triggers for non-numeric values.
                        triggers = (OperationType == CompareOperationType.Equals && equals) || (OperationType == CompareOperationType.NotEquals && !equals);
                    }
                }


                if (!triggers)
                {
                    continue;
                }

                triggeredMinerList.Add(triggeredMiner);
            }

            return triggeredMinerList;
        }

        #endregion
    }
}
