/*
 * Defines a user-configurable rule that runs its triggers against the rule's selected miners,
 * combines their results by intersection or union, and hands the combined miner list to each
 * action in turn. Checking and acting are separate calls: CheckTriggers or CheckEventTriggers
 * produce the miner list, then ExecuteAction consumes it. A checksum over the embedded script text
 * is stored on save and compared on load. When it no longer matches, the script triggers and
 * script actions are dropped. Copying keeps per-trigger runtime state by matching trigger IDs.
 */
using System;
using System.Collections.Generic;
using System.Text;
using CaldeRia.Components.Intelligence.Predefined;
using CaldeRia.Infrastructure.Components;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Entities;
using GARVARO.Infrastructure;
using GARVARO.Infrastructure.Collection;
using GARVARO.Infrastructure.Crypto;
using CaldeRia.Components.Intelligence.RuleAction;
using CaldeRia.Components.Intelligence.RuleTrigger;
using System.Xml.Serialization;
namespace CaldeRia.Components.Intelligence
{
    /// <summary>
    /// Miner rule consisting of <see cref="RuleTriggerBase"/> that causes <see cref="RuleActionBase"/> to be executed.
    /// </summary>
    [XmlInclude(typeof(AcceptProgressRule))]
    [XmlInclude(typeof(DeviceTemperatureDetectionRule))]
    [XmlInclude(typeof(OfflineDetectionRule))]
    [XmlInclude(typeof(OverheatProtectionRule))]
    [XmlInclude(typeof(MultiEngineProfitSwitchingRule))]
    [XmlInclude(typeof(AwesomeProfitSwitchingRule))]
    [XmlInclude(typeof(DeadDeviceDetectionRule))]
    
    [Serializable]
    public class UserRule : RuleBase, IConfigurable<UserRule>
    {
        /// <summary>
        /// Only the parameterless constructor sets Enabled; the copy constructor does not set it
        /// itself.
        /// </summary>
        public UserRule()
            : base()
        {
            Enabled = true;
            InitDefaults();
        }

        public UserRule(UserRule copy)
            : base(copy)
        {
            // The lists must exist before Copy runs, because CopyTriggers returns early on a null
            // target list and the clone would otherwise get no triggers.
            InitDefaults();
            Copy(copy, this);
        }

        /// <summary>
        /// Storage of rule triggers. 
        /// </summary>
        public List<RuleTriggerBase> TriggerList { get; set; }
        /// <summary>
        /// Storage of rule actions that are to be performed when anything in <see cref="TriggerList"/> is triggered. 
        /// </summary>
        public List<RuleActionBase> ActionList { get; set; }
        
        /// <summary>
        /// True if triggering should only occur if all triggers in <see cref="TriggerList"/> are triggered. Otherwise rule
        /// will trigger when at least one trigger is triggered.
        /// </summary>
        public bool TriggerIfAllTrue { get; set; }

        /// <summary>
        /// Hash of the text of the ScriptTrigger and ScriptAction entries, set by OnSaved and
        /// compared by OnLoaded; a null value turns the comparison off.
        /// </summary>
        public string Checksum { get; set; }

        
        private void InitDefaults()
        {
            IsUserDefinied = true;
            TriggerList = new List<RuleTriggerBase>();
            ActionList = new List<RuleActionBase>();
        }

        private  void Copy(UserRule from, UserRule to)
        {
            CopyTriggers(from.TriggerList, to.TriggerList);

            CloneHelper.CopyFromBasicList<RuleActionBase>(from.ActionList, to.ActionList);

            to.TriggerIfAllTrue = from.TriggerIfAllTrue;
            to.IsUserDefinied = from.IsUserDefinied;
            
            to.Checksum = from.Checksum;
        }

        public static  void CopyTriggers(List<RuleTriggerBase> fromList, List<RuleTriggerBase> toList)
        {
            if (fromList == null || toList == null)
                return;

            // The old contents are kept aside so each new clone can take runtime state from the
            // trigger it replaces. Triggers whose ID is not in fromList are dropped. Example:
            // target holds IDs 1 and 2 and source holds 2 and 3, so the result is a clone of 2
            // with state from the old 2, plus a fresh clone of 3.
            var toBackup = new List<RuleTriggerBase>(toList);
            toList.Clear();

            fromList.ForEach((trgFrom) =>
            {
                // Find returns the first match, so with duplicate IDs only the first old trigger
                // supplies state.
                var trgBackup = toBackup.Find((id) => { return (id.ID == trgFrom.ID); });

                var triggerClone = trgFrom.Clone() as RuleTriggerBase;

                if (trgBackup != null)
                    triggerClone.RestoreStateFrom(trgBackup);

                toList.Add(triggerClone);
            });
        }

        /// <summary>
        /// Applies an edited clone back onto this instance: base fields first, then triggers,
        /// actions, flags and checksum.
        /// </summary>
        public void CopyFromClone(UserRule clone)
        {
            base.CopyFromClone(clone);
            Copy(clone, this);
        }

        public UserRule Clone()
        {
            return new UserRule(this);
        }

       
        public override List<MinerBase> CheckTriggers()
        {
            return ProcessTriggers((trigger) =>
            {
                return trigger.Check(GetSelectedMinerList());
            });
        }

        public override List<MinerBase> CheckEventTriggers(EventTriggerType eventTriggerType)
        {
            return ProcessTriggers((trigger) =>
            {
                return trigger.CheckEventTriggers(GetSelectedMinerList(), eventTriggerType);
            });
        }

        public List<MinerBase> ProcessTriggers(Func<RuleTriggerBase, List<MinerBase>> checkFunc)
        {
            // A rule without triggers never fires in either mode, although an intersection over
            // zero triggers would otherwise keep every selected miner.
            if (TriggerList.Count < 1)
                return new List<MinerBase>();

            // Iterates a snapshot, so changes to TriggerList made during the checks do not break
            // the loop.
            List<RuleTriggerBase> triggersToCheck = new List<RuleTriggerBase>(this.TriggerList);
            HashSet<MinerBase> outputMiners = new HashSet<MinerBase>();
            HashSet<MinerBase> allMiners = GetSelectedMinerSet();

            foreach (var trigger in triggersToCheck)
            {
                List<MinerBase> activeMiners = null;

                try
                {
                    activeMiners = checkFunc(trigger);
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex, true, ApplicationCommon.Rule_TriggerCheckError + trigger.GetDescription());
                }


                // In all-true mode the set starts as every selected miner and narrows per trigger,
                // and a trigger that throws or returns null empties it and ends the loop. In
                // any-true mode results are unioned and such triggers are skipped. Example:
                // results {A,B} and {B,C} give {B} in all-true mode and {A,B,C} in any-true mode.
                if (TriggerIfAllTrue)
                {
                    if (activeMiners == null)
                    {
                        allMiners.Clear();
                        break;
                    }
                    else
                    {
                        allMiners.IntersectWith(activeMiners);
                    }
                }
                else
                {
                    if (activeMiners != null)
                    {
                        foreach (var item in activeMiners)
                            outputMiners.Add(item);
                    }
                }
            }

            List<MinerBase> outputList = (TriggerIfAllTrue ? new List<MinerBase>(allMiners) : new List<MinerBase>(outputMiners));

            // Triggers are notified only when at least one miner matched, each with the same
            // sorted list; a failure in one is logged and the rest are still notified.
            if (outputList.Count > 0)
            {
                outputList.Sort(new MinerComparer());

                foreach (var trigger in triggersToCheck)
                {
                    try
                    {
                        trigger.RuleTriggered(outputList);
                    }
                    catch (Exception ex)
                    {
                        Logger.LogException(ex, true, ApplicationCommon.Rule_TriggerCheckError + trigger.GetDescription());
                    }
                }
            }

            return outputList;
        }


        /// <summary>
        /// Each action gets the same miner list and this rule. An exception is logged and the
        /// remaining actions still run, and the result is true either way.
        /// </summary>
        public override bool ExecuteAction(List<MinerBase> minerList)
        {
            List<RuleActionBase> actionsToExecute = new List<RuleActionBase>(this.ActionList);

            foreach (var action in actionsToExecute)
            {
                try
                {
                    action.Execute(minerList, this);
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex, true, ApplicationCommon.Rule_ActionExecuteError +
                      action.GetDescription());
                }
            }

            return true;
        }

        public override void OnLoaded()
        {
            // Rules with IsUserDefinied false or no stored checksum skip verification. On a
            // mismatch, only script entries are removed and all other triggers and actions stay.
            if (IsUserDefinied && Checksum != null)
            {
                if (GetScriptChecksum() != Checksum)
                {
                    Logger.LogWarning(ApplicationCommon.Rule_ScriptExternallyChanged + Description);

                    TriggerList.RemoveAll((trg) =>
                    {
                        return trg is ScriptTrigger;
                    });

                    ActionList.RemoveAll((trg) =>
                    {
                        return trg is ScriptAction;
                    });
                }
            }
        }

        public override void OnSaved()
        {
            this.Checksum = GetScriptChecksum();
        }

        /// <summary>
        /// Scripts are appended triggers first, then actions, each in list order, so reordering
        /// script entries changes the checksum while non-script entries never affect it.
        /// </summary>
        public string GetScriptChecksum()
        {
            StringBuilder sb = new StringBuilder();

            if (TriggerList != null)
            {
                foreach (var trg in TriggerList)
                {
                    if (trg is ScriptTrigger)
                    {
                        sb.Append(PrepareScriptForChecksum((trg as ScriptTrigger).Script));
                    }
                }
            }

            if (ActionList != null)
            {
                foreach (var action in ActionList)
                {
                    if (action is ScriptAction)
                    {
                        sb.Append(PrepareScriptForChecksum((action as ScriptAction).Script));
                    }
                }
            }

            // A fixed prefix is hashed together with the script text, so the result differs from a
            // plain SHA-1 of the scripts alone.
            return ChecksumProvider.GetSHA1("__SCRIPT_CHECKSUM_SALT_PLACEHOLDER__" + sb.ToString());
        }

        private string PrepareScriptForChecksum(string script)
        {
            // Runs of slashes of exactly this length and CRLF pairs are stripped before hashing,
            // so edits limited to them leave the checksum unchanged; null or empty scripts
            // contribute nothing.
            if (!string.IsNullOrEmpty(script))
                return script.Replace("/".Repeat(183), string.Empty).Replace("\r\n", string.Empty);

            return string.Empty;
        }

        /// <summary>
        /// Upgrades an existing predefined rule with new instruction form a newly configured rule.
        /// </summary>
        public virtual void UpgradeExistingPredefinedRule(UserRule newRule)
        {
            // Only the all-triggers flag is carried over here; the existing rule's triggers and
            // actions are left as they are.
            this.TriggerIfAllTrue = newRule.TriggerIfAllTrue;
        }
    }
}
