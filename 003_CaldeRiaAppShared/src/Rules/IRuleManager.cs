/*
 * Declares rule handling: the trigger check interval in seconds, history, running a rule's action
 * on triggered miners, scheduled continuations, and firing event rules for affected ids,
 * optionally on a new thread.
 */
using CaldeRia.App.Shared.Intelligence.Rules;
using System.Collections.Generic;


namespace CaldeRia.App.Shared.Rules
{
    public interface IRuleManager 
    {
        int CheckTriggerSeconds { get; }
        List<RuleHistoryItem> GetHistoryList();
        bool DoAction(RuleBase rule, TriggeredMinerList triggerList, bool canExecuteOtherRules = true);
        void AddScheduledContinuation(RuleActionContinuation continuation);
        void TriggerEventRules(EventTriggerType eventTriggerType, HashSet<int> affectedIdSet, bool executeOnNewThread = false);

        void Run();
    }
}
