/*
 * Runs the predefined and user automation rules against miners, both on a timed background loop
 * and when events are raised. Run starts a background thread. Once per check interval, and only
 * after the startup grace period while rules are not paused, that thread lets the curtail manager
 * run and then checks every rule's triggers. Event callers use TriggerEventRules instead. Both
 * paths pass each matched rule and its triggered miners to DoAction, which records a capped
 * history entry, logs, executes the rule's actions and may chain one other rule. Delayed action
 * lists added through AddScheduledContinuation are replayed by the loop once their time has
 * passed.
 */
using CaldeRia.App.Shared.Application;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.Mining.MinerGroups;
using CaldeRia.App.Shared.Rules;
using CaldeRia.App.Shared.Intelligence.Rules;
using CaldeRia.App.Shared.CurtailRules;
using CaldeRia.App.Shared.Settings;
using CaldeRia.Infrastructure.Contracts.Miner;
using GARVARO.Infrastructure;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace CaldeRia.App.Shared.Intelligence
{
    public class RuleManager : IRuleManager
    {
        #region Fields

        /// <summary>
        /// Seconds between rule checks: 5 by default, and 15 when the constructor sees high
        /// performance mode. The loop counts one-second sleeps, so the actual spacing is one second
        /// longer (see RuleManagerRun).
        /// </summary>
        private int intelligenceSeconds = 5;

        /// <summary>
        /// Pending delayed action lists, each under a fresh GUID key. The dictionary is concurrent
        /// because the loop thread removes entries while other threads may add them.
        /// </summary>
        private readonly ConcurrentDictionary<string, RuleActionContinuation> scheduledRuleActionDict = new ConcurrentDictionary<string, RuleActionContinuation>();
        /// <summary>
        /// The last 200 executed-rule records, oldest first. Every read and write goes through the
        /// lock on sync.
        /// </summary>
        private readonly List<RuleHistoryItem> historyList = new List<RuleHistoryItem>();

        private readonly IUserRuleCM userRuleCM = ObjectContainer.Get<IUserRuleCM>();

        private readonly ConfigData configData = ObjectContainer.Get<ConfigData>();
        /// <summary>
        /// This lock is static, so all RuleManager instances share it even though each instance has
        /// its own history list.
        /// </summary>
        private static readonly object sync = new object();

        /// <summary>
        /// Given a chance to run just before each periodic rule check.
        /// </summary>
        private CurtailManager curtailManager = new CurtailManager();

        #endregion



        #region ctor

        public RuleManager()
        {
            if (ObjectContainer.Get<IApplContext>().IsHighPerformanceMode())
            {
                SetIntelligenceSeconds(15);
            }
        }

        #endregion



        #region properties

        public int CheckTriggerSeconds
        {
            get
            {
                return this.intelligenceSeconds;
            }
        }

        #endregion



        #region methods

        private void SetIntelligenceSeconds(int d)
        {
            this.intelligenceSeconds = d;
        }

        public void Run()
        {
            // Runs on the caller's thread, before the loop thread exists.
            CalculateRuleVariables();

            //making sure not to block the user interface
            new Thread(RuleManagerRun) { Name = "RuleManager.Run", IsBackground = true }.Start();
        }

        /// <summary>
        /// this method calculates what local variables are used in all the rules
        /// </summary>
        private void CalculateRuleVariables()
        {
            // Collects the variable names that rules read (check-variable triggers) and write
            // (set-variable actions). Names are trimmed and lower-cased, then split into
            // global-scope and local-scope sets, so names differing only in case or spacing
            // collapse into one entry. Blank names are skipped, and any exception is swallowed so
            // that Run still starts the loop.
            try
            {
                var ruleList = new List<UserRule>(configData.PredefinedRuleList);
                ruleList.AddRange(configData.UserRuleList);

                var globalVarSet = new HashSet<string>();
                var localVarSet = new HashSet<string>();
                string varName;


                foreach (var rule in ruleList)
                {
                    //getting all check variable triggers
                    var triggerList = rule.TriggerList.FindAll(d => d is Shared.Rules.RuleTrigger.CheckVariableTrigger).Cast<Shared.Rules.RuleTrigger.CheckVariableTrigger>().ToList();
                    //getting all set variable actions
                    var actionList = rule.ActionList.FindAll(d => d is Shared.Rules.RuleAction.SetVariableAction).Cast<Shared.Rules.RuleAction.SetVariableAction>().ToList();

                    foreach (var trigger in triggerList)
                    {
                        if (string.IsNullOrEmpty(trigger.Name)) continue;

                        varName = trigger.Name.Trim().ToLower();

                        if (trigger.IsGlobalScope)
                        {
                            globalVarSet.Add(varName);
                        }
                        else
                        {
                            localVarSet.Add(varName);
                        }
                    }

                    foreach (var action in actionList)
                    {
                        if (string.IsNullOrEmpty(action.Name)) continue;

                        varName = action.Name.Trim().ToLower();

                        if (action.IsGlobalScope)
                        {
                            globalVarSet.Add(varName);
                            continue;
                        }

                        localVarSet.Add(varName);
                    }
                }
            }
            catch (Exception)
            {
                //do not throw exception
            }
        }



        private void RuleManagerRun()
        {
            // Counts one-second ticks since the last check.
            int counter = 0;

            while (!ObjectContainer.Get<IShutdownToken>().IsShuttingDown)
            {
                // The counter only grows while this test fails. With the 5-second interval it goes
                // 0→1→…→5 over five passes, and the sixth pass runs the check and resets it, so
                // checks come about every 6 seconds. While rules are paused or still in the
                // startup window, the counter keeps growing, so the first check runs immediately
                // once both conditions clear.
                if (counter >= CheckTriggerSeconds && ObjectContainer.Get<IApplContext>().SecondsSinceStart() >= configData.IgnoreRulesOnStartup && !configData.PauseAllRules)
                {
                    counter = 0;
                    curtailManager.PossibleRun();
                    CheckRules();
                }
                else
                {
                    counter++;
                }

                // One tick per pass. The shutdown flag is rechecked at the top of every pass.
                ObjectContainer.Get<IShutdownToken>().SleepSecondsObserveShutdown(1);
            }
        }


        private void CheckRules()
        {
            try
            {
                // The lists are copied so that rule edits from other threads during a check cannot
                // break the loops below.
                var preRuleList = new List<UserRule>(configData.PredefinedRuleList);
                var ruleList = new List<UserRule>(configData.UserRuleList);

                //delayed action execution. for example consolidating sessions a few seconds before pool switch
                foreach (var kvp in scheduledRuleActionDict)
                {
                    var info = kvp.Value;

                    // Continuations run on the first check at or after their scheduled UTC time.
                    // Given the check spacing, that can be several seconds late.
                    if (info.ScheduledTimeUtc <= DateTime.UtcNow)
                    {
                        Logger.LogMessage("Continuing rule: " + info.Rule.GetDescription() + ", scheduled: " + info.ScheduledTimeUtc.ToString() + ", actions remaining: " + info.RemainingActionList.Count);
                        info.Rule.ExecuteActionList(info.MinerList, info.RemainingActionList);

                        RuleActionContinuation removedTemp;
                        // Each entry is removed only after its remaining actions ran. Removing
                        // from a ConcurrentDictionary while enumerating it is permitted.
                        scheduledRuleActionDict.TryRemove(kvp.Key, out removedTemp);
                    }
                }

                //building dict with rules & miner list pair
                var ruleMinerList = new List<Tuple<RuleBase, TriggeredMinerList>>();

                //pre-rule processing
                foreach (var rule in preRuleList)
                {
                    // Predefined rules are added before user rules, and list order is kept, so
                    // they also execute first.
                    if (rule.Enabled)
                    {
                        //creating miner list
                        var triggerList = rule.CheckTriggers();

                        // A rule with queued miners is kept even when no trigger fired this round,
                        // so its queue keeps draining.
                        if (triggerList.Count > 0 || rule.HasQueue())
                        {
                            ruleMinerList.Add(new Tuple<RuleBase, TriggeredMinerList>(rule, triggerList));
                        }
                    }
                    else if (rule.HasQueue())
                    {
                        //giving opportunity to disabled rules to finish their session
                        ruleMinerList.Add(new Tuple<RuleBase, TriggeredMinerList>(rule, new TriggeredMinerList()));
                    }
                }


                //user rule processing
                foreach (var rule in ruleList)
                {
                    if (rule.Enabled)
                    {
                        //creating miner list
                        var triggerList = rule.CheckTriggers();

                        if (triggerList.Count > 0 || rule.HasQueue())
                        {
                            ruleMinerList.Add(new Tuple<RuleBase, TriggeredMinerList>(rule, triggerList));
                        }
                    }
                    else if (rule.HasQueue())
                    {
                        //giving opportunity to disabled rules to finish their session
                        ruleMinerList.Add(new Tuple<RuleBase, TriggeredMinerList>(rule, new TriggeredMinerList()));
                    }
                }



                bool atLeastOneRuleExecuted = false;

                //executing opted in rules ordered by priority set by user
                foreach (var kvp in ruleMinerList)
                {
                    TriggeredMinerList miners = kvp.Item2;

                    // QueueMiners picks which miners act now, both for queued rules and for rules
                    // that limit the miner count.
                    if (kvp.Item1.HasQueue() || kvp.Item1.UseLimitMiners)
                    {
                        miners = kvp.Item1.QueueMiners(miners);
                    }

                    // The null-conditional makes a null list compare false, so rules with no
                    // miners to act on are skipped.
                    if (miners?.Count > 0 && DoAction(kvp.Item1, miners, true))
                    {
                        atLeastOneRuleExecuted = true;
                    }
                }


                // The change hint is raised at most once per check, however many rules executed.
                if (atLeastOneRuleExecuted)
                {
                    ObjectContainer.Get<IApplContext>().TriggerChangeHint();
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, true, "Error_WhenCheckingRules");
            }
        }

        /// <summary>
        /// Returns true when the rule's own action, or the chained rule's action, reports success.
        /// Every exception is logged and swallowed, and the result keeps whatever was set before
        /// the failure.
        /// </summary>
        public bool DoAction(RuleBase rule, TriggeredMinerList triggerList, bool canExecuteOtherRules = true)
        {
            bool ret = false;

            try
            {
                // The configured action groups and miners replace whatever miners triggered the
                // rule. The replacement list is also what a chained rule receives.
                if (rule.OverrideActionMiners)
                {
                    var minerGroupManager = new MinerGroupManager();
                    var minerSet = minerGroupManager.GetMinerSet(rule.ActionGroups, rule.ActionMiners);

                    //override triggered list with configured miners
                    triggerList = TriggeredMiner.CreateTriggeredList(minerSet.Miners.ToList());

                    Logger.LogMessage("Override action miners (rule AA): " + rule.GetDescription());
                }

                var minerList = triggerList.ToMinerList();

                string minerListDesc = minerList.Count.ToString();
                var cnt = minerList.Count;

                var aEntry = new RuleHistoryItem();

                aEntry.Rule = rule.GetDescription();
                aEntry.TimeUtc = DateTime.UtcNow;

                if (cnt == 1)
                {
                    aEntry.MinerId = minerList[0].ID;
                }

                // Only the first five miner descriptions are stored. For example, with 7 miners
                // the entry lists miners 1–5 followed by ",...".
                aEntry.Miners = string.Join(",", minerList.Take(5).Select(d => d.GetDescription())) + (cnt > 5 ? ",..." : string.Empty);

                aEntry.MinerCount = minerList.Count;

                // Appending and trimming happen under one lock, so the history never exceeds 200
                // entries and GetHistoryList never sees it mid-change.
                lock (sync)
                {
                    this.historyList.Add(aEntry);
                    if (this.historyList.Count > 200)
                    {
                        this.historyList.RemoveAt(0);
                    }
                }

                // The log shows each miner as description@hostname when there are fewer than 15
                // miners. From 15 up it shows only the count, for example "20".
                if (minerList.Count < 15)
                {
                    minerListDesc = string.Join(",", minerList.Select(d => d.GetDescription() + "@" + d.GetHostname()));
                }

                Logger.LogMessage("Executing rule: " + rule.GetDescription() + ", miner count: " + minerListDesc);

                if (rule.ExecuteAction(triggerList)) ret = true;

                Logger.LogMessage("Rule executed: " + rule.GetDescription());

                // The chained call passes canExecuteOtherRules false, so chaining stops after one
                // extra rule and two rules pointing at each other cannot recurse. A rule ID not
                // found leaves the result unchanged.
                if (canExecuteOtherRules && rule.RunOtherRule)
                {
                    UserRule runOtherRule = userRuleCM.GetById(rule.RunOtherRuleId);

                    if (runOtherRule != null)
                    {
                        Logger.LogMessage("Executing rule: " + runOtherRule.GetDescription());
                        if (DoAction(runOtherRule, triggerList, false)) ret = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, true, null, false, true);
            }

            return ret;
        }

        /// <summary>
        /// Only enabled user rules are considered here; predefined rules are not. Unlike
        /// CheckRules, there is no queue step and no change hint, and DoAction results are ignored.
        /// </summary>
        public void TriggerEventRules(EventTriggerType eventTriggerType, HashSet<int> affectedIdSet, bool executeOnNewThread = false)
        {
            if (executeOnNewThread)
            {
                // The new thread calls this method again with the flag at its default of false, so
                // the work runs exactly once on that thread.
                new Thread(() => TriggerEventRules(eventTriggerType, affectedIdSet)) { Name = "RuleManager.TriggerEventRules", IsBackground = true }.Start();
                return;
            }

            var ruleList = new List<UserRule>(configData.UserRuleList);

            //building dict with rules & miner list pair
            var ruleMinerList = new List<Tuple<RuleBase, TriggeredMinerList>>();

            foreach (var rule in ruleList)
            {
                if (rule.Enabled)
                {
                    //creating miner list
                    var triggerList = rule.CheckEventTriggers(eventTriggerType);

                    // An ID of 0 in affectedIdSet means all miners, so no filtering is done.
                    // Otherwise only triggered miners whose IDs are in the set remain.
                    if (!affectedIdSet.Contains(0))
                    {
                        triggerList.RemoveAll(d => !affectedIdSet.Contains(d.Miner.ID));
                    }

                    if (triggerList.Count > 0)
                    {
                        ruleMinerList.Add(new Tuple<RuleBase, TriggeredMinerList>(rule, triggerList));
                    }
                }
            }


            //executing opted in rules ordered by priority set by user
            foreach (var kvp in ruleMinerList)
            {
                DoAction(kvp.Item1, kvp.Item2, true);
            }
        }

        public void AddScheduledContinuation(RuleActionContinuation continuation)
        {
            // A new GUID key per call means every continuation is stored separately, even when the
            // same object is added twice.
            scheduledRuleActionDict.TryAdd(Guid.NewGuid().ToString(), continuation);
        }

        public List<RuleHistoryItem> GetHistoryList()
        {
            lock (sync)
            {
                // Returns a copy made under the lock, so callers can enumerate it while DoAction
                // keeps appending.
                return new List<RuleHistoryItem>(this.historyList);
            }
        }

        #endregion
    }
}
