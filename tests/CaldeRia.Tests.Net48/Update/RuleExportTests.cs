using System;
using System.Collections.Generic;
using System.IO;
using CaldeRia.App.Shared.Application;
using CaldeRia.App.Shared.Application.Export;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.Rules;
using CaldeRia.App.Shared.Rules.RuleAction;
using CaldeRia.App.Shared.Rules.RuleTrigger;
using CaldeRia.Infrastructure.Contracts.Notifications;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Utils;
using Xunit;

namespace CaldeRia.Tests.Update
{
    public class RuleExportTests
    {
        [Fact]
        public void RulesExportToFilesAndImportBack_AndAnEditedScriptIsRefused()
        {
            string dir = Path.Combine(Path.GetTempPath(), "rule-export-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            ObjectContainer.Reset();
            try
            {
                var context = Components.AppContext.Start(new Components.StorageManager(dir, dir));
                var rules = ObjectContainer.Get<IUserRuleCM>();
                var scripted = rules.CreateNewItem();
                scripted.Description = "Hot rig";
                scripted.ApplyAll = false;
                scripted.SelectedMiners = new List<int> { 3, 4 };
                scripted.UseLimit = true;
                scripted.LimitMinutes = 15;
                scripted.TriggerList = new List<RuleTriggerBase> { new ScriptTrigger { Script = "return true;\nreturn false;" } };
                scripted.ActionList = new List<RuleActionBase> { new ScriptAction { Script = "Log(\"hot\");" } };
                rules.CommitItem(scripted);
                var notify = rules.CreateNewItem();
                notify.Description = "Tell me";
                notify.ActionList = new List<RuleActionBase> { new NotificationAction { Message = "done", NotificationType = NotificationType.Warning } };
                rules.CommitItem(notify);

                // Each rule of the program to its own file, and back.
                var imported = new List<UserRule>();
                foreach (UserRule rule in rules.GetAll())
                {
                    if (rule.Description != "Hot rig" && rule.Description != "Tell me")
                        continue;
                    string file = Path.Combine(dir, rule.Description + ".xml");
                    XmlHelper.SerializeToFile(new UserRuleExport(rule), file);
                    imported.Add(XmlHelper.DeserializeFromFile<UserRuleExport>(file).CreateImport());
                }

                Assert.Equal(2, imported.Count);
                var hot = imported.Find(r => r.Description == "Hot rig");
                Assert.Equal(new[] { 3, 4 }, hot.SelectedMiners);
                Assert.False(hot.ApplyAll);
                Assert.Equal(15, hot.LimitMinutes);
                Assert.Equal("return true;\nreturn false;", Assert.IsType<ScriptTrigger>(Assert.Single(hot.TriggerList)).Script);
                Assert.Equal("done", Assert.IsType<NotificationAction>(Assert.Single(imported.Find(r => r.Description == "Tell me").ActionList)).Message);

                // A script changed in the file no longer matches the checksum taken on export.
                string hotFile = Path.Combine(dir, "Hot rig.xml");
                File.WriteAllText(hotFile, File.ReadAllText(hotFile).Replace("hot", "cold"));
                Assert.Null(XmlHelper.DeserializeFromFile<UserRuleExport>(hotFile).CreateImport());
                context.Exit();
            }
            finally
            {
                ObjectContainer.Reset();
                Directory.Delete(dir, true);
            }
        }
    }
}
