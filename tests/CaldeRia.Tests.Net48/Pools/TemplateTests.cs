using System.Linq;
using CaldeRia.App.Shared.Audit;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.Rules;
using CaldeRia.App.Shared.Rules.RuleAction;
using CaldeRia.Infrastructure.Contracts.Audit;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.ResourceAccess.Data.Audit;
using CaldeRia.Tests.Coins;
using GARVARO.Infrastructure;
using Xunit;

namespace CaldeRia.Tests.Pools
{
    public class TemplateTests
    {
        [Fact]
        public void ApplyTemplateRuleAction_GivesTheManagedMinersTheTemplatesSettings_AndAuditsEach()
        {
            CoinProgram.Run(dir =>
            {
                var templates = ObjectContainer.Get<IManagedTemplateCM>();
                templates.StartTransaction();
                var template = templates.CreateNewItem();
                template.Description = "Night";
                template.StatusQueryInterval = 42;
                template.HasTemplateWorkerSuffix = true;
                template.UseWorkerSuffix = true;
                template.WorkerSuffix = "_n";
                templates.InjectItemToTransaction(template);
                templates.Commit();

                var first = new ManagedMiner { ID = 11, Description = "rig A", StatusQueryInterval = 5 };
                var second = new ManagedMiner { ID = 12, Description = "rig B", StatusQueryInterval = 5 };
                var external = new ExternalMiner { ID = 13, StatusQueryInterval = 5 };
                var triggered = new TriggeredMinerList(new[] { first, second }.Cast<MinerBase>().Concat(new MinerBase[] { external }).Select(m => new TriggeredMiner(m)));

                Assert.True(new ApplyTemplateAction { TemplateId = template.ID }.Execute(triggered, null, new AuditUser(0, "admin", AuditSource.Api)));
                // An unknown template changes nothing.
                Assert.True(new ApplyTemplateAction { TemplateId = 999 }.Execute(triggered, null, null));

                Assert.Equal(new[] { "42 _n False", "42 _n False" }, new[] { first, second }.Select(m => m.StatusQueryInterval + " " + m.WorkerSuffix + " " + m.IsTemplate));
                Assert.Equal(5, external.StatusQueryInterval);
                var audit = (AuditManager)ObjectContainer.Get<IAuditManager>();
                Assert.Equal(AuditAction.MinerChanged, Assert.Single(audit.GetAuditByMiner(12).Result).Action);
            });
        }
    }
}
