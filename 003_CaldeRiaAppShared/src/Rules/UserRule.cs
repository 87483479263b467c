/*
 * Holds a user-editable automation rule: a list of triggers that pick miners and a list of actions
 * run on those miners. ProcessTriggers drives CheckTriggers, CheckTriggersForCurtail and
 * CheckEventTriggers: it merges each trigger's miners, then applies the per-minutes and per-day
 * limits, which keep state on the rule between calls. ExecuteActionList runs the actions in order,
 * and a long wait hands the rest to the rule manager as a scheduled continuation. OnSaved stores a
 * checksum of any script triggers or actions, and OnLoaded compares it to strip scripts whose text
 * no longer matches.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using CaldeRia.App.Shared.Rules.RuleTrigger;
using CaldeRia.App.Shared.Rules.RuleAction;
using CaldeRia.Infrastructure;
using CaldeRia.Infrastructure.Entities;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Localization;
using CaldeRia.Infrastructure.Contracts.Audit;
using System.Xml.Serialization;
using CaldeRia.App.Shared.Rules.Predefined;
using CaldeRia.Infrastructure.Components;
using GARVARO.Infrastructure;
using CaldeRia.App.Shared.Intelligence.Rules;
using GARVARO.Infrastructure.Crypto;
using System.Text;
using System.Threading.Tasks;

namespace CaldeRia.App.Shared.Rules
{
    /// <summary>
    /// The XmlInclude list lets XmlSerializer read and write these predefined rule subclasses
    /// wherever a UserRule is expected.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(AcceptProgressRule))]
    [XmlInclude(typeof(OfflineDetectionRule))]
    [XmlInclude(typeof(DeadDeviceDetectionRule))]
    [XmlInclude(typeof(DeviceTemperatureDetectionRule))]
    [XmlInclude(typeof(OverheatProtectionRule))]
    [XmlInclude(typeof(AwesomeProfitSwitchingRule))]
    [XmlInclude(typeof(MultiEngineProfitSwitchingRule))]
    [XmlInclude(typeof(NotHashingRule))]
    [XmlInclude(typeof(AsicPauseRule))]
    [XmlInclude(typeof(AsicResumeRule))]
    public class UserRule : RuleBase, IConfigurable<UserRule>
    {
        /// <summary>
        /// Wait length in seconds (ScheduleWaitAction adds it with AddSeconds) above which the
        /// remaining actions are scheduled rather than run inline; a wait of exactly 10 still runs
        /// inline.
        /// </summary>
        private const int WaitActionRescheduleLimit = 10;
        /// <summary>
        /// Caps how many miner descriptions TestTriggerAsync lists per trigger before appending "
        /// ...".
        /// </summary>
        private const int MaxTriggeredMinerNameCount = 5;

        public List<RuleTriggerBase> TriggerList { get; set; }
        public List<RuleActionBase> ActionList { get; set; }
        public bool TriggerIfAllTrue { get; set; }
        public bool UseLimit { get; set; }
        public int LimitMinutes { get; set; }
        /// <summary>
        /// Start of the current LimitMinutes window, compared in UTC; MinValue means the minute
        /// limit has never fired.
        /// </summary>
        public DateTime LimitLastTriggeredUtc { get; set; }
        public bool UseLimitPerDay { get; set; }
        public int LimitPerDay { get; set; }
        /// <summary>
        /// Firings counted on the day named by LastTriggerDayIdentifier; it is reset to 0 on every
        /// check while UseLimitPerDay is off.
        /// </summary>
        public int TriggerCountToday { get; set; }
        /// <summary>
        /// Local date written as four-digit year, two-digit month and two-digit day, for example
        /// ending in 0307 for the 7th of March.
        /// </summary>
        public string LastTriggerDayIdentifier { get; set; }
        public int GroupId { get; set; }
        /// <summary>
        /// Checksum of the script triggers and actions, written by OnSaved and compared by
        /// OnLoaded.
        /// </summary>
        public string Checksum { get; set; }

        public UserRule()
        {
            this.Enabled = true;
            // The defaults give a 1-minute and 10-per-day limit, but both stay inactive until
            // UseLimit or UseLimitPerDay is set.
            this.InitDefaults();
        }

        public UserRule(UserRule copy)
            : base(copy)
        {
            // InitDefaults runs first so that Copy has empty lists to fill and the limit timestamp
            // starts at MinValue, giving the copy no limit history.
            this.InitDefaults();
            this.Copy(copy, this);
        }

        private void InitDefaults()
        {
            this.IsUserDefinied = true;
            this.TriggerList = new List<RuleTriggerBase>();
            this.ActionList = new List<RuleActionBase>();
            this.LimitMinutes = 1;
            this.LimitLastTriggeredUtc = DateTime.MinValue;
            this.LimitPerDay = 10;
        }

        /// <summary>
        /// The runtime limit state (LimitLastTriggeredUtc, TriggerCountToday,
        /// LastTriggerDayIdentifier) is not copied, so CopyFromClone keeps this rule's own
        /// counters.
        /// </summary>
        private void Copy(UserRule from, UserRule to)
        {
            CopyTriggers(from.TriggerList, to.TriggerList);
            CloneHelper.CopyFromBasicList(from.ActionList, to.ActionList);
            to.TriggerIfAllTrue = from.TriggerIfAllTrue;
            to.IsUserDefinied = from.IsUserDefinied;

            to.Checksum = from.Checksum;
            to.UseLimit = from.UseLimit;
            to.LimitMinutes = from.LimitMinutes;
            to.UseLimitPerDay = from.UseLimitPerDay;
            to.LimitPerDay = from.LimitPerDay;
            to.GroupId = from.GroupId;
        }

        /// <summary>
        /// Copies the triggers.
        /// </summary>
        /// <param name="fromList">From list.</param>
        /// <param name="toList">To list.</param>
        public static void CopyTriggers(List<RuleTriggerBase> fromList, List<RuleTriggerBase> toList)
        {
            // If either list is null, nothing happens.
            if (fromList != null && toList != null)
            {
                // A snapshot is needed because toList is cleared before it is rebuilt, and the old
                // items are still needed to restore their state.
                List<RuleTriggerBase> originalToList = new List<RuleTriggerBase>(toList);
                toList.Clear();
                fromList.ForEach(delegate(RuleTriggerBase trigger)
                {
                    // Find original item to restore runtime properties
                    RuleTriggerBase originalItem = originalToList.Find(delegate(RuleTriggerBase item)
                    {
                        return item.ID == trigger.ID;
                    });

                    // Each source trigger is cloned. A clone whose ID matched an old item takes
                    // that item's runtime state; a new ID starts fresh, and old IDs absent from
                    // fromList are dropped.
                    RuleTriggerBase toItem = trigger.Clone() as RuleTriggerBase;
                    if (originalItem != null)
                    {
                        toItem.RestoreStateFrom(originalItem);
                    }
                    toList.Add(toItem);
                });
            }
        }

        public void CopyFromClone(UserRule clone)
        {
            base.CopyFromClone(clone);
            this.Copy(clone, this);
        }

        public UserRule Clone()
        {
            return new UserRule(this);
        }

        private TriggeredMinerList GetSelectedTriggeredMinerList()
        {
            return TriggeredMiner.CreateTriggeredList(this.GetSelectedMinerList(), false);
        }

        public override TriggeredMinerList CheckTriggers()
        {
            return this.ProcessTriggers(delegate(RuleTriggerBase trigger)
            {
                // The selected miners are fetched again for every trigger, so each check gets its
                // own list.
                return trigger.Check(this.GetSelectedTriggeredMinerList());
            });
        }

        public TriggeredMinerList CheckTriggersForCurtail(TriggeredMinerList triggeredList)
        {
            return this.ProcessTriggers(delegate(RuleTriggerBase trigger)
            {
                // Checks the caller's list instead of the rule's selected miners.
                return trigger.Check(triggeredList);
            });
        }

        public override TriggeredMinerList CheckEventTriggers(EventTriggerType eventTriggerType)
        {
            return this.ProcessTriggers(delegate(RuleTriggerBase trigger)
            {
                return trigger.CheckEventTriggers(this.GetSelectedTriggeredMinerList(), eventTriggerType);
            });
        }

        public Task<RuleTriggerResult> TestTriggerAsync()
        {
            return Task.Run(() =>
            {
                TriggeredMinerList selectedList = this.GetSelectedTriggeredMinerList();
                RuleTriggerResult result = new RuleTriggerResult();

                // Runs off the calling thread and works on a copy of the trigger list. It reports
                // each trigger's own result and the combined count, but does not touch the limit
                // counters or call RuleTriggered.
                List<RuleTriggerBase> triggerListCopy = new List<RuleTriggerBase>(this.TriggerList);
                HashSet<int> acceptedTriggeredMinerIdSet = new HashSet<int>();
                bool first = true;
                bool includedDisabledCheck = false;

                foreach (RuleTriggerBase trigger in triggerListCopy)
                {
                    // Triggers that opt out of test execution are reported as not tested and leave
                    // `first` unchanged, so they take no part in the combined set.
                    if (trigger.DisableTestExecution())
                    {
                        includedDisabledCheck = true;
                        result.Add(new RuleTriggerResult.TriggerResult(trigger.ID, selectedList.Count, "<" + Loc.GetString("NotTested")  + ">", false));
                        continue;
                    }

                    TriggeredMinerList triggeredList = trigger.Check(selectedList);
                    if (triggeredList != null)
                    {
                        string triggerNames = string.Empty;
                        // Joins at most five miner descriptions with commas; for 7 hits it lists
                        // five and then appends " ...".
                        for (int i = 0; i < MaxTriggeredMinerNameCount && triggeredList.Count > i; i++)
                        {
                            if (i > 0)
                                triggerNames += ",";
                            triggerNames += triggeredList[i].Miner.GetDescription();
                        }
                        if (triggeredList.Count > MaxTriggeredMinerNameCount)
                        {
                            triggerNames += " ...";
                        }
                        result.Add(new RuleTriggerResult.TriggerResult(trigger.ID, triggeredList.Count, triggerNames, triggerNames.Length > 0));

                        // In all-true mode, later triggers intersect the set. Once the set is
                        // empty it stays empty, because the intersection is skipped.
                        if (TriggerIfAllTrue && !first)
                        {
                            // Intersecting sets as we only consider miners in all [true] triggers
                            if (acceptedTriggeredMinerIdSet.Count > 0)
                            {
                                acceptedTriggeredMinerIdSet.IntersectWith(triggeredList.Select(triggeredMiner => triggeredMiner.Miner.ID));
                            }
                        }
                        else
                        {
                            // Not removing from the set here, only when we check all [true]
                            foreach (TriggeredMiner triggeredMiner in triggeredList)
                            {
                                if (!acceptedTriggeredMinerIdSet.Contains(triggeredMiner.Miner.ID))
                                {
                                    acceptedTriggeredMinerIdSet.Add(triggeredMiner.Miner.ID);
                                }
                            }
                        }
                    }
                    else
                    {
                        result.Add(new RuleTriggerResult.TriggerResult(trigger.ID, 0, string.Empty, false));

                        // Break all triggers
                        if (TriggerIfAllTrue)
                        {
                            // A null result empties the set in all-true mode, but the loop goes on
                            // so that every trigger still gets a result entry.
                            acceptedTriggeredMinerIdSet.Clear();
                        }
                    }

                    first = false;
                }

                // Set total count
                result.TotalCount = acceptedTriggeredMinerIdSet.Count;

                // If only disabled checks were included, set the count to number of selected
                if (first && includedDisabledCheck && result.TotalCount == 0)
                {
                    // `first` is still true only when every trigger was skipped as not tested, so
                    // the total falls back to the selected miner count.
                    result.TotalCount = selectedList.Count;
                }

                return result;
            });
        }

        private TriggeredMinerList ProcessTriggers(Func<RuleTriggerBase, TriggeredMinerList> checkFunc)
        {
            if (this.TriggerList.Count > 0)
            {
                // Iterates over a copy, so changes to TriggerList during the checks do not affect
                // this pass. The dictionary key is the miner ID, which stops any miner from
                // appearing twice.
                List<RuleTriggerBase> triggerListCopy = new List<RuleTriggerBase>(this.TriggerList);
                Dictionary<int, TriggeredMiner> triggeredList = new Dictionary<int, TriggeredMiner>();
                bool first = true;
                int globalCount = 0;
                foreach (RuleTriggerBase trigger in triggerListCopy)
                {
                    TriggeredMinerList currentTriggeredList = null;

                    try
                    {
                        // Check user-defined trigger
                        currentTriggeredList = checkFunc(trigger);

                        // If the check throws, here or in the count, the exception is logged and
                        // currentTriggeredList stays null.
                        if (currentTriggeredList.Count > 0 && trigger.IsGlobalTrigger())
                        {
                            globalCount++;
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.LogException(ex, true, "Checking trigger " + trigger.GetDescription());
                    }

                    if (TriggerIfAllTrue)
                    {
                        if (currentTriggeredList == null)
                        {
                            // In all-true mode, a trigger with no list, after a throw or a null
                            // return, voids the whole rule: the result is emptied and later
                            // triggers are not checked.
                            triggeredList.Clear();
                            break;
                        }
                        else if (first)
                        {
                            foreach (TriggeredMiner triggeredMiner in currentTriggeredList)
                            {
                                triggeredList.Add(triggeredMiner.Miner.ID, triggeredMiner);
                            }
                        }
                        else
                        {
                            // Keeps only the miners also hit by this trigger. For example, with
                            // kept {1,2,3} and current {2,3,4}, miner 1 is removed. Removal goes
                            // through a separate list because the dictionary cannot change while
                            // it is being enumerated.
                            HashSet<int> currentMinerIdSet = new HashSet<int>();
                            foreach (TriggeredMiner triggeredMiner in currentTriggeredList)
                            {
                                currentMinerIdSet.Add(triggeredMiner.Miner.ID);
                            }
                            List<int> minerIdRemoveList = new List<int>();
                            foreach (KeyValuePair<int, TriggeredMiner> item in triggeredList)
                            {
                                if (!currentMinerIdSet.Contains(item.Key))
                                {
                                    minerIdRemoveList.Add(item.Key);
                                }
                            }
                            foreach (int minerIdToRemove in minerIdRemoveList)
                            {
                                triggeredList.Remove(minerIdToRemove);
                            }
                        }
                    }
                    else
                    {
                        if (currentTriggeredList != null)
                        {
                            foreach (TriggeredMiner triggeredMiner in currentTriggeredList)
                            {
                                // In any-true mode the first trigger's entry wins for a miner that
                                // several triggers return.
                                if (!triggeredList.ContainsKey(triggeredMiner.Miner.ID))
                                {
                                    triggeredList.Add(triggeredMiner.Miner.ID, triggeredMiner);
                                }
                            }
                        }
                    }
                    first = false;
                }

                // Convert to triggeredMinerList
                TriggeredMinerList result = new TriggeredMinerList(triggeredList.Values.ToList());
                // True only if every trigger was global and returned miners. With three global
                // triggers that all hit, it is true; if only two of them hit, it is false.
                result.HasGlobalTrigger = globalCount > 0 && globalCount == triggerListCopy.Count;

                if (this.UseLimit && result.Count > 0)
                {
                    // Only trigger once per LimitMinutes
                    if (DateTime.UtcNow > this.LimitLastTriggeredUtc.AddMinutes(this.LimitMinutes))
                    {
                        this.LimitLastTriggeredUtc = DateTime.UtcNow;
                    }
                    else
                    {
                        result.Clear();
                    }
                }

                // Runs only when the minute limit did not empty the result, so blocked firings do
                // not use up the daily quota.
                if (this.UseLimitPerDay && result.Count > 0)
                {
                    // Only trigger LimitPerDay times per day
                    string currentDayIdentifier = DateTime.Now.Year.ToString() + string.Format("{0:00}", DateTime.Now.Month) + string.Format("{0:00}", DateTime.Now.Day);
                    if (this.LastTriggerDayIdentifier != currentDayIdentifier)
                    {
                        this.LastTriggerDayIdentifier = currentDayIdentifier;
                        // With LimitPerDay 10, the first hit of the day sets the count to 1 and
                        // hits 2 to 10 raise it to 10. The 11th hit finds 10 >= 10 and is cleared,
                        // so 10 firings pass each day.
                        this.TriggerCountToday = 1;
                    }
                    else if (this.TriggerCountToday >= this.LimitPerDay)
                    {
                        result.Clear();
                    }
                    else
                    {
                        this.TriggerCountToday++;
                    }
                }
                else if (!this.UseLimitPerDay)
                {
                    this.TriggerCountToday = 0;
                }

                if (result.Count > 0)
                {
                    // Sort list so miners are in the correct execution order
                    result.Sort(new TriggeredMinerComparer());
                    foreach (RuleTriggerBase trigger in triggerListCopy)
                    {
                        try
                        {
                            // Notify trigger that it was triggered
                            trigger.RuleTriggered(result);
                        }
                        catch (Exception ex)
                        {
                            // Each notification is wrapped on its own, so one failing trigger does
                            // not stop the others from being notified.
                            Logger.LogException(ex, true, "Rule triggered for: " + trigger.GetDescription());
                        }
                    }
                }
                return result;
            }
            // A rule with no triggers never fires and leaves the limit state untouched.
            return TriggeredMiner.CreateEmptyList();
        }

        /// <summary>
        /// Executes the action.
        /// </summary>
        /// <returns>
        /// True if successful.
        /// </returns>
        public override bool ExecuteAction(TriggeredMinerList minerList)
        {
            return ExecuteActionList(minerList, ActionList);
        }

        /// <summary>
        /// Executes the action.
        /// </summary>
        /// <returns></returns>
        public bool ExecuteActionList(TriggeredMinerList minerList, List<RuleActionBase> actionList)
        {
            // A copy is made because ScheduleWaitAction cuts the list down to the remaining
            // actions. The caller's list, and the rule's ActionList, are not changed.
            List<RuleActionBase> actionListCopy = new List<RuleActionBase>(actionList);
            AuditUser auditUser = this.GetAuditUser();

            bool actionPerformed = false;
            for (int i = 0; i < actionListCopy.Count; i++)
            {
                RuleActionBase action = actionListCopy[i];
                try
                {
                    if (action is WaitAction)
                    {
                        WaitAction waitAction = action as WaitAction;
                        // For example, actions [A, Wait 30, B, C]: A runs, the wait schedules [B,
                        // C] for 30 seconds later, and the loop ends. Waits of 10 seconds or less
                        // go through Execute like any other action.
                        if (waitAction.Wait > WaitActionRescheduleLimit)
                        {
                            ScheduleWaitAction(waitAction, minerList, actionListCopy, i);
                            break; // No need to continue, as the actions will be executed at a different time
                        }
                    }

                    // The result is true if any inline action reports success; actions handed to a
                    // continuation do not count.
                    if (action.Execute(minerList, this, auditUser))
                    {
                        actionPerformed = true;
                    }
                }
                catch (Exception ex)
                {
                    // A failing action is logged and the next action still runs.
                    Logger.LogException(ex, true, "Rule executing: " + action.GetDescription());
                }
            }
            return actionPerformed;
        }

        private void ScheduleWaitAction(WaitAction waitAction, TriggeredMinerList minerList, List<RuleActionBase> actionListCopy, int currentIndex)
        {
            // A wait that is the last action schedules nothing, since no actions follow it.
            if (currentIndex != actionListCopy.Count - 1)
            {
                // Create new continuation
                RuleActionContinuation continuation = new RuleActionContinuation();
                continuation.ScheduledTimeUtc = DateTime.UtcNow.AddSeconds(waitAction.Wait);
                continuation.Rule = this;

                int origCount = actionListCopy.Count;
                // Exclude this action
                actionListCopy.RemoveRange(0, currentIndex + 1);
                continuation.RemainingActionList = actionListCopy;
                continuation.MinerList = new TriggeredMinerList(minerList);

                Logger.LogMessage("Wait action of " + GetDescription() + " with wait time of " + waitAction.Wait.ToString() + " to be executed at UTC " + continuation.ScheduledTimeUtc.ToString() + ", origCount: " + origCount.ToString() + ", actionCount: " + actionListCopy.Count.ToString() + ", minerCount: " + continuation.MinerList.Count.ToString());

                ObjectContainer.Get<IRuleManager>().AddScheduledContinuation(continuation);
            }
        }

        /// <summary>
        /// Called when [loaded].
        /// </summary>
        public override void OnLoaded()
        {
            // The stored checksum is compared only when the rule holds script triggers or actions.
            // On a mismatch, all script triggers and actions are removed and the other triggers
            // and actions are kept.
            if ((this.TriggerList.Any(trigger => trigger is ScriptTrigger) || this.ActionList.Any(action => action is ScriptAction)) && this.GetScriptChecksum() != this.Checksum)
            {
                Logger.LogWarning("Automation scripting in rule was tampered with and was removed!: " + this.Description);
                this.TriggerList.RemoveAll(trigger => trigger is ScriptTrigger);
                this.ActionList.RemoveAll(action => action is ScriptAction);
            }
        }

        /// <summary>
        /// Calles when [saved].
        /// </summary>
        public override void OnSaved()
        {
            // Must run before the rule is persisted; otherwise the next OnLoaded would find a
            // stale checksum and remove the scripts.
            this.Checksum = this.GetScriptChecksum();
        }

        /// <summary>
        /// Concatenates the normalized script text of each script trigger, then each script action,
        /// in list order. It prefixes a fixed string and returns the SHA-1 from ChecksumProvider.
        /// Reordering scripts changes the result.
        /// </summary>
        public string GetScriptChecksum()
        {
            StringBuilder sb = new StringBuilder();
            if (this.TriggerList != null)
            {
                foreach (RuleTriggerBase trigger in this.TriggerList)
                {
                    if (trigger is ScriptTrigger)
                    {
                        sb.Append(this.PrepareScriptForChecksum((trigger as ScriptTrigger).Script));
                    }
                }
            }
            if (this.ActionList != null)
            {
                foreach (RuleActionBase action in this.ActionList)
                {
                    if (action is ScriptAction)
                    {
                        sb.Append(this.PrepareScriptForChecksum((action as ScriptAction).Script));
                    }
                }
            }
            return ChecksumProvider.GetSHA1("abeb375602de49209e0fbce61026244f" + sb.ToString());
        }

        /// <summary>
        /// Prepares the script for checksum.
        /// </summary>
        /// <param name="script">The script.</param>
        /// <returns></returns>
        private string PrepareScriptForChecksum(string script)
        {
            if (!String.IsNullOrEmpty(script))
            {
                // Strips all line breaks, so "a\r\nb" and "a\nb" both become "ab" and line-ending
                // changes do not alter the checksum.
                return script.Replace("\r\n", string.Empty).Replace("\n", string.Empty);
            }
            return string.Empty;
        }

        /// <summary>
        /// Gets the audit user.
        /// </summary>
        /// <returns></returns>
        private AuditUser GetAuditUser()
        {
            // Non-user-defined rules record a negated ID, so predefined rule 5 is logged as -5 and
            // is told apart from user rule 5.
            return new AuditUser(CaldeRia.ResourceAccess.Data.Audit.AuditDatabase.SystemId, String.Empty, AuditSource.Rule, (this.IsUserDefinied ? this.ID : -this.ID));
        }

        /// <summary>
        /// The base version carries over only TriggerIfAllTrue; subclasses can override it to
        /// upgrade more.
        /// </summary>
        public virtual void UpgradeExistingPredefinedRule(UserRule newRule)
        {
            this.TriggerIfAllTrue = newRule.TriggerIfAllTrue;
        }

        protected void Localize(string propDescription, string propDetails, string englishNotification, string localizedNotification, bool isCreateNew)
        {
            UserRule rule = this;
            rule.Description = Loc.GetString(propDescription);
            rule.DetailedDescription = Loc.GetString(propDetails);

            if (rule.ActionList.Count > 0)
            {
                foreach (RuleActionBase action in rule.ActionList)
                {
                    if (action is NotificationAction)
                    {
                        NotificationAction notificationAction = action as NotificationAction;
                        // Replaces the message of the first NotificationAction that matches and
                        // then stops. It matches when creating the rule, or when the message is
                        // still the English text and the UI language is not English. An edited
                        // message is therefore left alone on upgrade.
                        if ((notificationAction.Message == englishNotification && !Loc.IsEnglish) || isCreateNew)
                        {
                            notificationAction.Message = localizedNotification;
                            break;
                        }
                    }
                }
            }
        }
    }
}
