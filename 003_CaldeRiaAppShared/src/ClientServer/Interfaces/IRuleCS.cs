/*
 * Rule execution and history. A rule can be run manually by id, by id together with a miner group
 * description, or as a RuleBase object with a miner list. The interface also reads the rule
 * history asynchronously and lists the manual-trigger rules synchronously.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CaldeRia.App.Shared.Rules;
using CaldeRia.Infrastructure.Contracts.Audit;
using CaldeRia.Infrastructure.Contracts.Miner;

namespace CaldeRia.App.Shared.ClientServer.Interfaces
{
    public interface IRuleCS
    {
        void ExecuteRuleManually(int ruleId, AuditUser auditUser);
        void ExecuteRuleManually(int ruleId, string minerGroupDescription, AuditUser auditUser);
        void ExecuteRuleManually(RuleBase rule, List<MinerBase> minerList, AuditUser auditUser);
        Task<List<RuleHistoryItem>> GetHistoryList();
        List<RuleBase> GetManualTriggerRules();
    }
}
