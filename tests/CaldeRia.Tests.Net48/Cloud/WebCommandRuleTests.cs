using System;
using System.IO;
using CaldeRia.App.Shared.Application;
using CaldeRia.App.Shared.Cloud.CommandProcessor;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.Components;
using CaldeRia.Infrastructure.Cloud.CommandModels;
using CaldeRia.Infrastructure.Cloud.WebModels;
using CaldeRia.Infrastructure.Contracts.Audit;
using GARVARO.Infrastructure;
using Xunit;

namespace CaldeRia.Tests.Cloud
{
    public class WebCommandRuleTests
    {
        [Fact]
        public void Processor_RunsTypedRuleCommands_IgnoresNone_AndReportsACommandWithoutParameters()
        {
            string dir = Path.Combine(Path.GetTempPath(), "web-command-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, Constants.ConfigFilename), "<?xml version=\"1.0\" encoding=\"utf-8\"?><ConfigData>" +
                "<UserRuleList><UserRule><ID>7</ID><Description>night</Description><Enabled>false</Enabled></UserRule></UserRuleList></ConfigData>");
            ObjectContainer.Reset();
            var context = Components.AppContext.Start(new StorageManager(dir, dir));
            try
            {
                var processor = new WebCommandProcessor(false, new AuditUser(0, "Cloud User Main Account", AuditSource.Cloud));

                Assert.True(processor.Execute(new WebCommand(WebCommandType.CustomTriggerRuleEnable, new IdIntNameModel(7, "night")), "Cloud"));
                Assert.True(ObjectContainer.Get<IUserRuleCM>().GetById(7).Enabled);
                Assert.True(processor.Execute(new WebCommand(WebCommandType.None, (IWebParam)null), "Cloud"));
                // A rule command whose parameters did not arrive fails and changes nothing.
                Assert.False(processor.Execute(new WebCommand(WebCommandType.CustomTriggerRuleDisable, "{\"id\":7}"), "Cloud"));
                Assert.True(ObjectContainer.Get<IUserRuleCM>().GetById(7).Enabled);
            }
            finally
            {
                context.Exit();
                ObjectContainer.Reset();
                Directory.Delete(dir, true);
            }
        }
    }
}
