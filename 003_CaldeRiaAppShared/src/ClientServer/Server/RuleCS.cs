using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CaldeRia.App.Shared.Application;
using CaldeRia.App.Shared.Audit;
using CaldeRia.App.Shared.ClientServer.Interfaces;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.Mining;
using CaldeRia.App.Shared.Mining.MinerGroups;
using CaldeRia.App.Shared.Rules;
using CaldeRia.App.Shared.Settings;
using CaldeRia.Infrastructure.Contracts.Audit;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.ResourceAccess.Data.Audit;
using GARVARO.Infrastructure;

namespace CaldeRia.App.Shared.ClientServer.Server
{
    public sealed class RuleCS : IRuleCS
    {
        private readonly IRuleManager _ruleManager;
        private readonly IUserRuleCM _userrulesCm = ObjectContainer.Get<IUserRuleCM>();
        private readonly ConfigData _configData = ObjectContainer.Get<ConfigData>();
        public RuleCS(IRuleManager ruleManager)
        {
            _ruleManager = ruleManager;
        }

        public Task<List<RuleHistoryItem>> GetHistoryList()
        {
            return Task.FromResult(_ruleManager.GetHistoryList());
        }

        public List<RuleBase> GetManualTriggerRules()
        {
            // The lists are copied so iteration does not touch the live configuration collections.
            // Predefined rules come before user rules.
            var list1 = new List<UserRule>(_configData.PredefinedRuleList);
            var list2 = new List<UserRule>(_configData.UserRuleList);

            var ruleList = new List<RuleBase>();
            foreach (var rule in list1)
            {
                if (rule.TriggerManual)
                {
                    ruleList.Add(rule);
                }
            }
            foreach (var rule in list2)
            {
                if (rule.TriggerManual)
                {
                    ruleList.Add(rule);
                }
            }
            return ruleList;
        }

        public void ExecuteRuleManually(RuleBase rule, List<MinerBase> minerList, AuditUser auditUser)
        {
            // With UseLimitMiners the rule may queue only part of the set. A null or empty result
            // means nothing runs and no audit is written.
            TriggeredMinerList triggeredMinerList = TriggeredMiner.CreateTriggeredList(minerList, true);
            if (rule.UseLimitMiners)
            {
                triggeredMinerList = rule.QueueMiners(triggeredMinerList);
            }

            if (triggeredMinerList?.Count > 0)
            {
                // A null auditUser skips the audit but still executes the rule.
                if (auditUser != null)
                {
                    ObjectContainer.Get<IAuditManager>().AddAudit(new AuditRecord(AuditCategory.Miner, AuditAction.ExecutedManual, 0, rule.GetDescription()), auditUser, minerList);
                }

                // The rule runs on a background thread, so this method returns before the actions
                // complete. A change hint is raised only if DoAction reports a change.
                new Thread(() =>
                {
                    if (_ruleManager.DoAction(rule, triggeredMinerList, true))
                    {
                        ObjectContainer.Get<IApplContext>().TriggerChangeHint();
                    }
                })
                {Name = "manual rule ", IsBackground = true}.Start();
            }
        }

        public void ExecuteRuleManually(int ruleId, string minerGroupDescription, AuditUser auditUser)
        {
            var rule = _userrulesCm.GetById(ruleId);
            // The group is matched by description without regard to case. The first match wins
            // when names repeat.
            var minerGroup = ObjectContainer.Get<IMinerGroupCM>().GetAll().Find(d => d.GetDescription().Equals(minerGroupDescription, StringComparison.OrdinalIgnoreCase));
            if (rule != null && minerGroup != null)
            {
                var mgrMinerGroup = new MinerGroupManager();
                var minerSet = mgrMinerGroup.GetMinerSet(new List<int> { minerGroup.ID }, new List<int>(), null, null);
                // A group that resolves to no miners returns silently without a warning.
                if (minerSet.Miners.Count > 0)
                {
                    Logger.LogMessage("executed rule by remote request (id=" + ruleId + " | name=" + minerGroup.GetDescription() +
                                      " | id=" + minerGroup.ID + " | isrule=" + minerGroup.IsVirtual + " | selected miners=" + minerSet.Miners.Count);
                    ExecuteRuleManually(rule, minerSet.Miners.ToList(), auditUser);
                    return;
                }
            }
            else
            {
                Logger.LogWarning("couldn't find rule or miner group (isrule=true" + " | id=" + ruleId);
            }
        }

        public void ExecuteRuleManually(int ruleId, AuditUser auditUser)
        {
            var rule = _userrulesCm.GetById(ruleId);
            if (rule != null)
            {
                // Without a group, the rule is offered every known miner. Its own limit or queue
                // logic decides which ones act.
                ExecuteRuleManually(rule, ObjectContainer.Get<IMinerCollection>().GetAllMiners(), auditUser);
                return;
            }
            Logger.LogWarning("Couldn't find rule id=" + ruleId);
        }

    }
}
