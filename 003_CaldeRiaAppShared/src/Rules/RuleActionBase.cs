using System;
using System.Xml.Serialization;
using CaldeRia.App.Shared.Rules.RuleAction;
using CaldeRia.App.Shared.Rules.RuleAction.Asic;
using CaldeRia.Infrastructure.Contracts.Audit;

namespace CaldeRia.App.Shared.Rules
{
    /// <summary>
    /// Base of every rule action. Rules are stored in the configuration file, so every action
    /// type is named below for the XML serializer.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(ApplyExternalTemplateAction))]
    [XmlInclude(typeof(ApplyProfitProfileAction))]
    [XmlInclude(typeof(ApplyTemplateAction))]
    [XmlInclude(typeof(MinerCommandAction))]
    [XmlInclude(typeof(NotificationAction))]
    [XmlInclude(typeof(ScriptAction))]
    [XmlInclude(typeof(SetVariableAction))]
    [XmlInclude(typeof(WaitAction))]
    [XmlInclude(typeof(AmfLedFlashOffAction))]
    [XmlInclude(typeof(AmfLedFlashOnAction))]
    [XmlInclude(typeof(AmfProfileAction))]
    [XmlInclude(typeof(AmfSleepModeOffAction))]
    [XmlInclude(typeof(AmfSleepModeOnAction))]
    public abstract class RuleActionBase : ICloneable
    {
        protected RuleActionBase()
        {
        }

        protected RuleActionBase(RuleActionBase copy)
        {
        }

        public abstract object Clone();

        public abstract string GetDescription();

        /// <summary>
        /// Runs the action on the triggered miners for the given rule; returns true when it did
        /// something.
        /// </summary>
        public abstract bool Execute(TriggeredMinerList inputList, RuleBase rule, AuditUser auditUser);

        public virtual bool CanEdit()
        {
            return true;
        }

        /// <summary>
        /// Brings an action loaded from an older configuration up to date.
        /// </summary>
        public virtual void Upgrade()
        {
        }
    }
}
