/*
 * Records which predefined and user rules are enabled as numbered checkpoints, and can switch
 * rules back to a recorded state. The constructor stores the starting state as checkpoint 1. After
 * every settings change, the current enabled-ID sets are compared with the stored ones, and a new
 * checkpoint is recorded only if they differ, keeping the last ten. RestorePoint sets each rule's
 * Enabled flag from a checkpoint and refreshes the stored sets, so that state is not recorded
 * again as a change.
 */
using CaldeRia.App.Shared.Application;
using CaldeRia.App.Shared.Rules;
using CaldeRia.App.Shared.Settings;
using GARVARO.Infrastructure;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CaldeRia.App.Shared.Intelligence
{
    public class RuleStateManager : Singleton<RuleStateManager>
    {
        public class RuleCheckpoint
        {
            private int id;
            private DateTime timeUtcUtc;
            private HashSet<int> preRules, userRules;

            public RuleCheckpoint()
            {

            }

            public RuleCheckpoint(int id, HashSet<int> preRules, HashSet<int> userRules)
            {
                this.ID = id;
                this.TimeUtc = DateTime.UtcNow;
                this.PreRules = preRules;
                this.UserRules = userRules;
            }

            public int ID
            {
                get
                {
                    return this.id;
                }

                set
                {
                    this.id = value;
                }
            }

            public DateTime TimeUtc
            {
                get
                {
                    return this.timeUtcUtc;
                }

                set
                {
                    this.timeUtcUtc = value;
                }
            }

            public HashSet<int> PreRules
            {
                get
                {
                    return this.preRules;
                }

                set
                {
                    this.preRules = value;
                }
            }

            public HashSet<int> UserRules
            {
                get
                {
                    return this.userRules;
                }

                set
                {
                    this.userRules = value;
                }
            }
        }

        public class RuleCheckpoints
        {
            private int currentPoint;

            /// <summary>
            /// GetCheckpoints hands out this list itself, not a copy, so changes made by callers
            /// affect the stored checkpoints.
            /// </summary>
            public List<RuleCheckpoint> CheckpointList = new List<RuleCheckpoint>();

            public RuleCheckpoints()
            {
            }

            public int CurrentPoint
            {
                get
                {
                    return this.currentPoint;
                }

                set
                {
                    this.currentPoint = value;
                }
            }
        }

        /// <summary>
        /// IDs of the enabled rules as of the last recorded checkpoint or restore. Settings changes
        /// are compared against these sets.
        /// </summary>
        private HashSet<int> preRuleIdHashSet = new HashSet<int>();
        private HashSet<int> ruleIdHashSet = new HashSet<int>();

        private readonly IApplContext applContext = ObjectContainer.Get<IApplContext>();

        private readonly ConfigData configData = ObjectContainer.Get<ConfigData>();
        private RuleCheckpoints checkpoints = new RuleCheckpoints();

        public RuleStateManager()
        {
            applContext.SettingsAfterChanged += ApplContext_SettingsAfterChanged;

            ruleIdHashSet = GetSetOfRules();
            preRuleIdHashSet = GetSetOfPreRules();

            if (checkpoints.CheckpointList.Count == 0)
            {
                // CurrentPoint starts at 0, so the pre-increment gives the first checkpoint ID 1.
                var aCP = new RuleCheckpoint(++checkpoints.CurrentPoint, this.preRuleIdHashSet, this.ruleIdHashSet);
                checkpoints.CheckpointList.Add(aCP);
            }
        }

        public List<RuleCheckpoint> GetCheckpoints()
        {
            return checkpoints.CheckpointList;
        }


        private HashSet<int> GetSetOfRules()
        {
            return new HashSet<int>(new List<UserRule>(configData.UserRuleList).FindAll(d => d.Enabled).Select(d => d.ID));
        }

        private HashSet<int> GetSetOfPreRules()
        {
            return new HashSet<int>(new List<UserRule>(configData.PredefinedRuleList).FindAll(d => d.Enabled).Select(d => d.ID));
        }

        private void ApplContext_SettingsAfterChanged(object sender, EventArgs e)
        {
            var compRuleIdHashSet = GetSetOfRules();
            var compPreRuleIdHashSet = GetSetOfPreRules();

            // A checkpoint is recorded only when the set of enabled IDs in either list actually
            // changed. Edits that leave enabled states alone add nothing.
            if (!ruleIdHashSet.SetEquals(compRuleIdHashSet) || !preRuleIdHashSet.SetEquals(compPreRuleIdHashSet))
            {
                this.ruleIdHashSet = compRuleIdHashSet;
                this.preRuleIdHashSet = compPreRuleIdHashSet;

                // The new ID is one above the highest stored ID, not CurrentPoint + 1. For
                // example, after restoring to 2 with IDs 1–4 stored, the next change gets 5, so no
                // ID is reused.
                checkpoints.CurrentPoint = checkpoints.CheckpointList.Select(d => d.ID).DefaultIfEmpty(checkpoints.CurrentPoint).Max() + 1;
                var aCP = new RuleCheckpoint(checkpoints.CurrentPoint, compPreRuleIdHashSet, compRuleIdHashSet);
                checkpoints.CheckpointList.Add(aCP);

                Logger.LogMessage("New rule checkpoint: " + checkpoints.CurrentPoint + ", time: " + aCP.TimeUtc.ToLocalTime().ToString());

                // Keeps the newest ten. At 11 entries, the single oldest is removed.
                if (checkpoints.CheckpointList.Count > 10)
                {
                    checkpoints.CheckpointList.RemoveRange(0, checkpoints.CheckpointList.Count - 10);
                }
            }
        }

        public void RestorePoint(int id)
        {
            // Restoring the current checkpoint, or an ID that is no longer stored, does nothing.
            if (checkpoints.CurrentPoint != id)
            {
                var theCheckpoint = checkpoints.CheckpointList.Find(d => d.ID == id);

                if (theCheckpoint != null)
                {
                    Logger.LogMessage("Restoring checkpoint ID: " + theCheckpoint.ID + ", time: " + theCheckpoint.TimeUtc.ToLocalTime().ToString());
                    // CurrentPoint now refers to the restored checkpoint, and a later settings
                    // change takes the next unused ID.
                    this.checkpoints.CurrentPoint = id;

                    var preRuleList = new List<UserRule>(configData.PredefinedRuleList);
                    var ruleList = new List<UserRule>(configData.UserRuleList);

                    foreach (var rule in preRuleList)
                    {
                        // A rule absent from the checkpoint is disabled, including rules created
                        // after the checkpoint was taken.
                        rule.Enabled = theCheckpoint.PreRules.Contains(rule.ID);
                    }

                    foreach (var rule in ruleList)
                    {
                        rule.Enabled = theCheckpoint.UserRules.Contains(rule.ID);
                    }

                    // The stored sets are refreshed to match the restored state, so the next
                    // settings change is compared against it and does not record the restore as a
                    // new checkpoint.
                    this.preRuleIdHashSet = GetSetOfPreRules();
                    this.ruleIdHashSet = GetSetOfRules();
                }
            }
        }
    }
}
