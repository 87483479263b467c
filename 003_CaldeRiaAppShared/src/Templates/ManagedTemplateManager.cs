using System.Collections.Generic;
using CaldeRia.App.Shared.Application;
using CaldeRia.App.Shared.Audit;
using CaldeRia.Infrastructure.Contracts.Audit;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.ResourceAccess.Data.Audit;
using GARVARO.Infrastructure;

namespace CaldeRia.App.Shared.Templates
{
    /// <summary>
    /// Applies a managed miner template to miners: each takes the template's settings, the change is
    /// audited for the given user and the configuration is saved once.
    /// </summary>
    public class ManagedTemplateManager
    {
        private readonly AuditUser auditUser;

        public ManagedTemplateManager(AuditUser auditUser)
        {
            this.auditUser = auditUser;
        }

        public void ApplyTemplate(ManagedMiner template, List<ManagedMiner> minerList)
        {
            IAuditManager auditManager = ObjectContainer.Get<IAuditManager>();
            foreach (ManagedMiner miner in minerList)
            {
                miner.CopyFromTemplate(template);
                auditManager.AddAudit(new AuditRecord(AuditCategory.Miner, AuditAction.MinerChanged, miner.ID, template.GetDescription()), auditUser);
            }

            if (minerList.Count > 0)
            {
                ObjectContainer.Get<IApplContext>().SaveForceUiThread();
            }
        }
    }
}
