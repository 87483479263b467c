/*
 * Holds what every rule shares: its description, its enabled and manual-trigger flags, and which
 * miners it targets. A rule targets either all miners or those picked by group or by ID.
 * Subclasses supply the trigger checks and the action execution, while the base resolves the
 * targeted miners from the repository and removes diagnostics miners. PrepareAction limits
 * repeated actions to one per miner every two minutes, using timestamps kept in memory only.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using CaldeRia.Infrastructure.Contracts.Miner;
using GARVARO.Infrastructure;
using CaldeRia.Infrastructure.Contracts;

namespace CaldeRia.Components.Intelligence
{
    /// <summary>
    /// Base class for all rules.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(CaldeRia.Components.Intelligence.UserRule))]
    public abstract class RuleBase : Configurable<RuleBase>, Infrastructure.Intelligence.IDescription
    {
        public string Description { get; set; }

        public string DetailedDescription { get; set; }

        public bool Enabled { get; set; }

        public bool IsUserDefinied { get; set; }

        public bool ApplyAll { get; set; }

        public bool TriggerManual { get; set; }

        /// <summary>
        /// IDs of miners chosen one by one, consulted only when ApplyAll is false.
        /// </summary>
        public List<int> SelectedMiners { get; set; }

        /// <summary>
        /// Group IDs whose miners are all targeted when ApplyAll is false.
        /// </summary>
        public List<int> SelectedGroups { get; set; }


        protected RuleBase()
            : base()
        {
            Init();
        }

        protected RuleBase(string description)
            : base()
        {
            Init();
            Description = description;
        }

        /// <summary>
        /// Init runs first so the lists exist, and then Copy replaces them with copies of the
        /// source lists.
        /// </summary>
        protected RuleBase(RuleBase copy)
        {
            Init();
            Copy(copy, this);
        }

        /// <summary>
        /// A new rule targets all miners and has empty selections until ApplyAll is cleared.
        /// </summary>
        private void Init()
        {
            SelectedMiners = new List<int>();
            SelectedGroups = new List<int>();
            ApplyAll = true;
        }

        [XmlIgnore]
        // store timestamp of the last disable/enable for specified miner ID
        private Dictionary<int, DateTime> lastActionDict = new Dictionary<int, DateTime>();

        /// <summary>
        /// Returns true and records the current time when the last recorded action for this miner
        /// is more than two minutes old; otherwise it returns false and changes nothing. A null
        /// miner uses key 0. The first call for an ID seeds DateTime.MinValue, so it passes. A
        /// later call one minute after a pass returns false, and one three minutes after returns
        /// true.
        /// </summary>
        public bool PrepareAction(MinerBase miner)
        {
            int minerID = miner == null ? 0 : miner.ID;

            if (!lastActionDict.ContainsKey(minerID))
            {
                lastActionDict.Add(minerID, DateTime.MinValue);
            }

            if (DateTime.UtcNow > lastActionDict[minerID].AddMinutes(2))
            {
                lastActionDict[minerID] = DateTime.UtcNow;
                return true;
            }

            return false;
        }

        public abstract List<MinerBase> CheckTriggers();

        public abstract bool ExecuteAction(List<MinerBase> minerList);

        public abstract List<MinerBase> CheckEventTriggers(EventTriggerType eventTriggerType);

        public override void CopyFromClone(RuleBase clone)
        {
            Copy(clone, this);
        }

        /// <summary>
        /// The lists are copied into new instances, so changing one rule's selection leaves the
        /// other rule untouched.
        /// </summary>
        private void Copy(RuleBase from, RuleBase to)
        {
            to.ID = from.ID;
            to.Description = from.Description;
            to.DetailedDescription = from.DetailedDescription;
            to.Enabled = from.Enabled;
            to.ApplyAll = from.ApplyAll;
            to.TriggerManual = from.TriggerManual;
            to.SelectedMiners = new List<int>(from.SelectedMiners);
            to.SelectedGroups = new List<int>(from.SelectedGroups);
        }

        public override bool CanEdit()
        {
            return true;
        }

        public override bool CanRemove()
        {
            // Only user-defined rules can be removed.
            return IsUserDefinied;
        }

        public override string GetDescription()
        {
            return Description;
        }

        /// <summary>
        /// Each repository miner is visited once, so a miner that matches both a group and an ID is
        /// still added only once.
        /// </summary>
        protected List<MinerBase> GetSelectedMinerList()
        {
            List<MinerBase> selectedMiners = null;

            // add all miners
            if (ApplyAll)
            {
                selectedMiners = new List<MinerBase>(AppContext.Default.GetMinerRepository().GetMinerList());
            }
            else
            {
                selectedMiners = new List<MinerBase>();

                // add miners by group or by single selection
                foreach (MinerBase miner in AppContext.Default.GetMinerRepository().GetMinerList())
                {
                    // Either match is enough, so the selection is the union of group picks and
                    // single picks.
                    if (SelectedGroups.Contains(miner.GroupID) || SelectedMiners.Contains(miner.ID))
                    {
                        selectedMiners.Add(miner);
                    }
                }
            }

            // remove diagnostics miners
            int removedMiners = selectedMiners.RemoveAll(miner => miner.IsDiagnostics);
            if (removedMiners > 0)
            {
                Logger.LogMessage("Removed diagnostics miners from rule: " + removedMiners);
            }

            return selectedMiners;
        }

        /// <summary>
        /// Same selection as GetSelectedMinerList, returned as a set. Miners that are equal under
        /// MinerBase equality collapse into one entry, and membership checks are cheap.
        /// </summary>
        protected HashSet<MinerBase> GetSelectedMinerSet()
        {
            HashSet<MinerBase> selectedMiners = null;

            // add all miners
            if (ApplyAll)
            {
                selectedMiners = new HashSet<MinerBase>(AppContext.Default.GetMinerRepository().GetMinerList());
            }
            else
            {
                selectedMiners = new HashSet<MinerBase>();

                // add miners by group or by single selection
                foreach (MinerBase miner in AppContext.Default.GetMinerRepository().GetMinerList())
                {
                    if (SelectedGroups.Contains(miner.GroupID) || SelectedMiners.Contains(miner.ID))
                    {
                        selectedMiners.Add(miner);
                    }
                }
            }

            // remove diagnostics miners
            int removedMiners = selectedMiners.RemoveWhere(miner => miner.IsDiagnostics);
            if (removedMiners > 0)
            {
                Logger.LogMessage("Removed diagnostics miners from rule: " + removedMiners);
            }

            return selectedMiners;
        }
    }
}
