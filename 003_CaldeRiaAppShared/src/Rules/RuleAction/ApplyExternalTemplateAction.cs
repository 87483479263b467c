/*
 * Defines the rule action that applies a stored external-miner template to the external miners
 * among the triggered miners. TemplateId is the only state. Both GetDescription and Execute look
 * up the current template through IExternalTemplateCM from ObjectContainer, so a template deleted
 * after the rule was saved shows as Unknown and makes Execute do nothing.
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
    public class ApplyExternalTemplateAction : RuleActionBase
    {
        public ApplyExternalTemplateAction()
        {
        }

        public ApplyExternalTemplateAction(ApplyExternalTemplateAction copy)
            : base(copy)
        {
            TemplateId = copy.TemplateId;
        }

        /// <summary>
        /// Key of the template in IExternalTemplateCM; it is copied by the copy constructor, so
        /// clones point to the same template.
        /// </summary>
        public int TemplateId { get; set; }

        public override object Clone()
        {
            return new ApplyExternalTemplateAction(this);
        }

        public override string GetDescription()
        {
            // The lookup happens on every call, so the description follows later edits of the
            // template.
            ExternalMiner template = ObjectContainer.Get<IExternalTemplateCM>().GetCurrentById(TemplateId);

            return Loc.GetStringColonSpace(LStrings.ChangeToExternal) + (template != null ? template.GetDescription() : Loc.GetString(LStrings.Unknown));
        }

        public override bool Execute(TriggeredMinerList inputList, RuleBase rule, AuditUser auditUser)
        {
            ExternalMiner template = ObjectContainer.Get<IExternalTemplateCM>().GetCurrentById(TemplateId);

            // A missing template is not an error; the action skips all work and still reports
            // success.
            if (template != null)
            {
                List<ExternalMiner> minerList = new List<ExternalMiner>();
                foreach (MinerBase targetMiner in inputList.ToMinerList())
                {
                    // Miners of other types are dropped silently, so a mixed list only changes its
                    // ExternalMiner entries.
                    if (targetMiner is ExternalMiner)
                    {
                        minerList.Add(targetMiner as ExternalMiner);
                    }
                }

                // The audit user is passed to ExternalTemplateManager, which applies the template
                // to the filtered list in one call.
                ExternalTemplateManager manager = new ExternalTemplateManager(auditUser);
                manager.ApplyTemplate(template, minerList);
            }

            return true;
        }
    }
}
