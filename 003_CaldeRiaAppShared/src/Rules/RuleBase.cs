using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using CaldeRia.App.Shared.Intelligence.Rules;
using CaldeRia.App.Shared.Mining;
using CaldeRia.Infrastructure.Contracts;
using CaldeRia.Infrastructure.Contracts.Miner;
using GARVARO.Infrastructure;

namespace CaldeRia.App.Shared.Rules
{
    /// <summary>
    /// Base class for all rules: which miners a rule looks at, which it acts on, and the queue
    /// that spreads its action over several checks when it may act on only a few miners at once.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(UserRule))]
    public abstract class RuleBase : Configurable<RuleBase>, Infrastructure.Intelligence.IDescription
    {
        public string Description { get; set; }

        public string DetailedDescription { get; set; }

        public bool Enabled { get; set; }

        public bool IsUserDefinied { get; set; }

        public bool ApplyAll { get; set; }

        public bool TriggerManual { get; set; }

        public List<int> SelectedMiners { get; set; }

        public List<int> SelectedGroups { get; set; }

        /// <summary>
        /// When set, the actions run on the miners and groups below instead of the triggered ones.
        /// </summary>
        public bool OverrideActionMiners { get; set; }

        public List<int> ActionMiners { get; set; }

        public List<int> ActionGroups { get; set; }

        /// <summary>
        /// When set, the rule with RunOtherRuleId runs after this one on the same miners.
        /// </summary>
        public bool RunOtherRule { get; set; }

        public int RunOtherRuleId { get; set; }

        /// <summary>
        /// When set, the rule acts on at most LimitMiners miners per check; the other triggered
        /// miners wait in its queue for the next checks.
        /// </summary>
        public bool UseLimitMiners { get; set; }

        public int LimitMiners { get; set; }

        /// <summary>
        /// Miners triggered but not yet acted on, oldest first. Kept in memory only.
        /// </summary>
        [XmlIgnore]
        private readonly List<TriggeredMiner> queue = new List<TriggeredMiner>();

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

        protected RuleBase(RuleBase copy)
        {
            Init();
            Copy(copy, this);
        }

        private void Init()
        {
            SelectedMiners = new List<int>();
            SelectedGroups = new List<int>();
            ActionMiners = new List<int>();
            ActionGroups = new List<int>();
            ApplyAll = true;
            LimitMiners = 1;
        }

        public abstract TriggeredMinerList CheckTriggers();

        public abstract bool ExecuteAction(TriggeredMinerList minerList);

        public abstract TriggeredMinerList CheckEventTriggers(EventTriggerType eventTriggerType);

        /// <summary>
        /// True while triggered miners still wait for the rule's action.
        /// </summary>
        public bool HasQueue()
        {
            lock (queue)
            {
                return queue.Count > 0;
            }
        }

        /// <summary>
        /// Adds the newly triggered miners to the end of the queue (a miner already waiting keeps
        /// its place) and takes from its front the miners to act on now: LimitMiners of them when
        /// UseLimitMiners is set, otherwise all.
        /// </summary>
        public TriggeredMinerList QueueMiners(TriggeredMinerList minerList)
        {
            lock (queue)
            {
                if (minerList != null)
                {
                    foreach (TriggeredMiner miner in minerList)
                    {
                        if (!queue.Contains(miner))
                        {
                            queue.Add(miner);
                        }
                    }
                }

                int count = UseLimitMiners ? Math.Min(Math.Max(LimitMiners, 0), queue.Count) : queue.Count;
                TriggeredMinerList result = new TriggeredMinerList(queue.Take(count));
                result.HasGlobalTrigger = minerList?.HasGlobalTrigger == true;
                queue.RemoveRange(0, count);
                return result;
            }
        }

        public override void CopyFromClone(RuleBase clone)
        {
            Copy(clone, this);
        }

        /// <summary>
        /// The selection lists are copied into new lists, so later edits to one rule do not change
        /// the other. IsUserDefinied is not copied.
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
            to.OverrideActionMiners = from.OverrideActionMiners;
            to.ActionMiners = new List<int>(from.ActionMiners);
            to.ActionGroups = new List<int>(from.ActionGroups);
            to.RunOtherRule = from.RunOtherRule;
            to.RunOtherRuleId = from.RunOtherRuleId;
            to.UseLimitMiners = from.UseLimitMiners;
            to.LimitMiners = from.LimitMiners;
        }

        public override bool CanEdit()
        {
            return true;
        }

        public override bool CanRemove()
        {
            // Only user-defined rules can be removed; predefined rules can be edited but not
            // deleted.
            return IsUserDefinied;
        }

        public override string GetDescription()
        {
            return Description;
        }

        /// <summary>
        /// A miner is included if its group or its own ID is selected. The list has one entry per
        /// miner even if both match. Diagnostics miners are always removed, even when ApplyAll is
        /// set.
        /// </summary>
        protected List<MinerBase> GetSelectedMinerList()
        {
            List<MinerBase> allMiners = ObjectContainer.Get<IMinerCollection>().GetAllMiners();
            List<MinerBase> selectedMiners = ApplyAll
                ? new List<MinerBase>(allMiners)
                : allMiners.Where(miner => SelectedGroups.Contains(miner.GroupID) || SelectedMiners.Contains(miner.ID)).ToList();

            // remove diagnostics miners
            int removedMiners = selectedMiners.RemoveAll(miner => miner.IsDiagnostics);
            if (removedMiners > 0)
            {
                Logger.LogMessage("Removed diagnostics miners from rule: " + removedMiners);
            }

            return selectedMiners;
        }
    }
}
