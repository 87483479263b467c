/*
 * Defines the rule action that applies a stored managed-miner template to the ManagedMiner entries
 * among the triggered miners. TemplateId is resolved through IManagedTemplateCM on each
 * GetDescription and each Execute call. A missing template yields Unknown in the description and
 * makes Execute do nothing.
 */
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.Templates;
using CaldeRia.Infrastructure.Contracts.Audit;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Localization;
using GARVARO.Infrastructure;
using System;
using System.Collections.Generic;

namespace CaldeRia.App.Shared.Rules.RuleAction
{
    [Serializable]
    public class ApplyTemplateAction : RuleActionBase
    {
        public ApplyTemplateAction()
        {
        }

        public ApplyTemplateAction(ApplyTemplateAction copy)
            : base(copy)
        {
            TemplateId = copy.TemplateId;
        }

        /// <summary>
        /// Key of the managed template; the copy constructor copies it, so a clone refers to the
        /// same template.
        /// </summary>
        public int TemplateId { get; set; }

        public override object Clone()
        {
            return new ApplyTemplateAction(this);
        }

        public override string GetDescription()
        {
            ManagedMiner template = ObjectContainer.Get<IManagedTemplateCM>().GetCurrentById(TemplateId);

            return Loc.GetStringColonSpace(LStrings.ChangeToManaged) + (template != null ? template.GetDescription() : Loc.GetString(LStrings.Unknown));
        }

        public override bool Execute(TriggeredMinerList inputList, RuleBase rule, AuditUser auditUser)
        {
            ManagedMiner template = ObjectContainer.Get<IManagedTemplateCM>().GetCurrentById(TemplateId);

            // A template that no longer exists means no miner is changed, yet the action still
            // returns true.
            if (template != null)
            {
                List<ManagedMiner> minerList = new List<ManagedMiner>();
                foreach (MinerBase targetMiner in inputList.ToMinerList())
                {
                    // Only ManagedMiner instances are kept; other miner types in the triggered
                    // list are ignored without notice.
                    if (targetMiner is ManagedMiner)
                    {
                        minerList.Add(targetMiner as ManagedMiner);
                    }
                }

                // The manager is built per run with the caller's audit user and applies the
                // template to the filtered list in one call.
                ManagedTemplateManager manager = new ManagedTemplateManager(auditUser);
                manager.ApplyTemplate(template, minerList);
            }

            return true;
        }
    }
}
