/*
 * Runs a background loop that regularly checks the enabled predefined and user rules and carries
 * out the actions of those whose triggers matched. The rules are read again from the persisted
 * configuration on each pass. All triggers are checked first, and the actions then run one rule at
 * a time on the same thread. Event-driven rules are handled separately by TriggerEventRules, which
 * the caller invokes with the event type and the affected miner IDs. Exceptions from an action are
 * caught per rule, so one failing rule does not stop the rest.
 */
using CaldeRia.Entities.Settings;
using CaldeRia.Infrastructure.Contracts;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Components.Intelligence.Providers;
using GARVARO.Infrastructure;
using CaldeRia.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace CaldeRia.Components.Intelligence
{
    /// <summary>
    /// Handles all the rules and performs actions.
    /// </summary>
    sealed class RuleManager
    {
        /// <summary>
        /// Created once per manager and handed out by GetContextProvider.
        /// </summary>
        private ContextProvider contextProvider = new ContextProvider();

        /// <summary>
        /// Starting the thread here means that creating the manager is enough to begin checking
        /// rules. As a background thread it does not keep the process alive.
        /// </summary>
        public RuleManager()
        {
            Thread rulesManagerThread = new Thread(ThreadProcessor);
            rulesManagerThread.Name = "ThreadRuleManager";
            rulesManagerThread.IsBackground = true;
            rulesManagerThread.Start();
        }

        public ContextProvider GetContextProvider()
        {
            return contextProvider;
        }

        private void ThreadProcessor()
        {
            // The counter climbs from 1 to 5 over five one-second sleeps, and the next pass checks
            // the rules. The first check therefore comes after about 5 seconds and later ones
            // about every 6 seconds.
            int counter = 0;
            while (!AppContext.Default.GetShutdownStatusProvider().IsShuttingDown)
            {
                if (counter == 5)
                {
                    counter = 0;
                    CheckRules();
                }
                else
                {
                    counter++;
                }

                // Sleeps about one second per pass, and the loop condition ends the loop once
                // shutdown begins.
                AppContext.Default.GetShutdownStatusProvider().SleepSecondsObserveShutdown(1);
            }
        }

        /// <summary>
        /// Will check all rules and execute actions if triggers are met.
        /// </summary>
        private void CheckRules()
        {
            // Copies are taken so the loops run over a snapshot that later edits to the configured
            // lists cannot change partway through.
            List<UserRule> predefRules = new List<UserRule>(PersistentConfig<ConfigData>.Data.PredefinedRuleList);
            List<UserRule> userRules = new List<UserRule>(PersistentConfig<ConfigData>.Data.UserRuleList);

            // Matches are collected before anything runs, so every rule's triggers are evaluated
            // before any action is executed.
            List<Tuple<RuleBase, List<MinerBase>>> matchedRuleList = new List<Tuple<RuleBase, List<MinerBase>>>();

            foreach (RuleBase rule in predefRules)
            {
                if (rule.Enabled)
                {
                    List<MinerBase> triggeredMiners = rule.CheckTriggers();
                    if (triggeredMiners.Count > 0)
                    {
                        matchedRuleList.Add(new Tuple<RuleBase, List<MinerBase>>(rule, triggeredMiners));
                    }
                }
            }

            foreach (RuleBase rule in userRules)
            {
                if (rule.Enabled)
                {
                    List<MinerBase> triggeredMiners = rule.CheckTriggers();
                    if (triggeredMiners.Count > 0)
                    {
                        matchedRuleList.Add(new Tuple<RuleBase, List<MinerBase>>(rule, triggeredMiners));
                    }
                }
            }

            foreach (var pair in matchedRuleList)
            {
                string minersMsg = pair.Item2.Count.ToString();
                // Up to 9 miners are listed by description and hostname, and with 10 or more only
                // the count is logged.
                if (pair.Item2.Count < 10)
                {
                    minersMsg = string.Join(", ", pair.Item2.Select(item => "Miner Descr: " + item.GetDescription() + ", Hostname: " + item.GetHostname() + ")"));
                }

                Logger.LogMessage("Triggered rule: '" + pair.Item1.GetDescription() + "', Miners: " + minersMsg);

                ExecuteRule(pair.Item1, pair.Item2);
            }
        }

        /// <summary>
        /// Any exception from the action is logged and swallowed, so callers go on with the next
        /// rule.
        /// </summary>
        public void ExecuteRule(RuleBase rule, List<MinerBase> matchedMinerList)
        {
            try
            {
                rule.ExecuteAction(matchedMinerList);
            }
            catch (Exception e)
            {
                Logger.LogException(e, true, null);
            }
        }

        /// <summary>
        /// Returns the predefined rules and then the user rules that are marked for manual
        /// triggering, whether or not they are enabled.
        /// </summary>
        public List<RuleBase> GetManualRules()
        {
            List<UserRule> predefRules = new List<UserRule>(PersistentConfig<ConfigData>.Data.PredefinedRuleList);
            List<UserRule> userRules = new List<UserRule>(PersistentConfig<ConfigData>.Data.UserRuleList);

            List<RuleBase> manualTriggerRuleList = new List<RuleBase>();

            foreach (RuleBase rule in predefRules)
            {
                if (rule.TriggerManual)
                {
                    manualTriggerRuleList.Add(rule);
                }
            }

            foreach (RuleBase rule in userRules)
            {
                if (rule.TriggerManual)
                {
                    manualTriggerRuleList.Add(rule);
                }
            }

            return manualTriggerRuleList;
        }

        /// <summary>
        /// Only user rules are considered, and the actions run only after every rule has been
        /// checked.
        /// </summary>
        public void TriggerEventRules(EventTriggerType eventTriggerType, HashSet<int> minersJustConnected)
        {
            HashSet<int> minersWithEventSet = minersJustConnected;

            List<UserRule> userRules = new List<UserRule>(PersistentConfig<ConfigData>.Data.UserRuleList);
            List<Tuple<RuleBase, List<MinerBase>>> matchedRules = new List<Tuple<RuleBase, List<MinerBase>>>();

            foreach (RuleBase rule in userRules)
            {
                if (rule.Enabled)
                {
                    List<MinerBase> triggeredMiners = rule.CheckEventTriggers(eventTriggerType);

                    // trigger all miner event actions
                    if (!minersWithEventSet.Contains(0))
                    {
                        // Unless the set holds ID 0, only triggered miners whose IDs are in the
                        // set remain. For example, with the set {3, 7} and triggered miners 3, 5
                        // and 7, miners 3 and 7 are kept.
                        triggeredMiners.RemoveAll(minerH => !minersWithEventSet.Contains(minerH.ID));
                    }

                    // add rule if any
                    if (triggeredMiners.Count > 0)
                    {
                        matchedRules.Add(new Tuple<RuleBase, List<MinerBase>>(rule, triggeredMiners));
                    }
                }
            }

            foreach (var rulePair in matchedRules)
            {
                ExecuteRule(rulePair.Item1, rulePair.Item2);
            }
        }
    }
}
