using System;
using System.Xml.Serialization;
using CaldeRia.App.Shared.Intelligence.Rules;
using CaldeRia.App.Shared.Rules.RuleTrigger;

namespace CaldeRia.App.Shared.Rules
{
    /// <summary>
    /// Base of every rule trigger. A trigger narrows the miners handed to it down to those it
    /// matches. Rules are stored in the configuration file, so every trigger type is named below
    /// for the XML serializer.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(AmfTrigger))]
    [XmlInclude(typeof(CheckStatisticsTrigger))]
    [XmlInclude(typeof(CheckVariableTrigger))]
    [XmlInclude(typeof(CoinTrigger))]
    [XmlInclude(typeof(CpuLoadTrigger))]
    [XmlInclude(typeof(CurtailStateTrigger))]
    [XmlInclude(typeof(DetectDeadDeviceTrigger))]
    [XmlInclude(typeof(DetectNotHashingTrigger))]
    [XmlInclude(typeof(DetectOfflineTrigger))]
    [XmlInclude(typeof(DeviceCountTrigger))]
    [XmlInclude(typeof(DeviceHashrateTrigger))]
    [XmlInclude(typeof(DevicePowerTrigger))]
    [XmlInclude(typeof(DevicePropertyTrigger))]
    [XmlInclude(typeof(DeviceTemperatureTrigger))]
    [XmlInclude(typeof(FanSpeedTrigger))]
    [XmlInclude(typeof(FoundBlockTrigger))]
    [XmlInclude(typeof(GlobalHashrateTrigger))]
    [XmlInclude(typeof(GlobalOfflineTrigger))]
    [XmlInclude(typeof(HashrateTrendTrigger))]
    [XmlInclude(typeof(ScriptTrigger))]
    [XmlInclude(typeof(TimeTrigger))]
    public abstract class RuleTriggerBase : ICloneable
    {
        protected RuleTriggerBase()
        {
        }

        /// <summary>
        /// Identifies the trigger within its rule, so a reloaded copy can take over the state of
        /// the trigger it replaces.
        /// </summary>
        public int ID { get; set; }

        public abstract object Clone();

        public abstract string GetDescription();

        /// <summary>
        /// Returns the miners of the input list that match this trigger.
        /// </summary>
        public abstract TriggeredMinerList Check(TriggeredMinerList inputList);

        /// <summary>
        /// Event triggers answer the event they wait for; a trigger that waits for no event
        /// matches no miner.
        /// </summary>
        public virtual TriggeredMinerList CheckEventTriggers(TriggeredMinerList inputList, EventTriggerType eventTriggerType)
        {
            return new TriggeredMinerList();
        }

        /// <summary>
        /// Called after the rule fired for these miners.
        /// </summary>
        public virtual void RuleTriggered(TriggeredMinerList triggeredMinerList)
        {
        }

        /// <summary>
        /// Takes over the runtime state (timers, last values) of the trigger this one replaces.
        /// </summary>
        public virtual void RestoreStateFrom(RuleTriggerBase original)
        {
        }

        /// <summary>
        /// A global trigger looks at the fleet as a whole rather than at each miner.
        /// </summary>
        public virtual bool IsGlobalTrigger()
        {
            return false;
        }

        /// <summary>
        /// True for triggers that a dry run of the rule must not execute.
        /// </summary>
        public virtual bool DisableTestExecution()
        {
            return false;
        }

        public virtual bool CanEdit()
        {
            return true;
        }
    }
}
