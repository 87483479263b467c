/*
 * Wraps a miner with a list of messages and two flags, one for a global trigger and one for a
 * manual action. Equality and hashing look only at the miner's ID, so the messages and flags play
 * no part in them. The static factories build a TriggeredMinerList from a list of miners, or a
 * HashSet of wrappers from a set of miners.
 */
using System;
using System.Collections.Generic;
using CaldeRia.Infrastructure.Contracts.Miner;

namespace CaldeRia.App.Shared.Rules
{
    public class TriggeredMiner
    {
        readonly MinerBase miner;
        private bool hasGTrig;
        private bool isManual;
        private List<string> messages = new List<string>();


        public TriggeredMiner(MinerBase miner, bool isManual = false)
        {
            this.miner = miner;
            this.isManual = isManual;
        }
        /// <summary>
        /// Adds the message directly, so unlike AddMessage it also stores null or empty strings.
        /// </summary>
        public TriggeredMiner(MinerBase miner, string message) : this(miner)
        {
            this.Messages.Add(message);
        }

        public MinerBase Miner
        {
            get { return miner; }
        }
        public List<string> Messages
        {
            get { return messages; }
            set { messages = value; }
        }

        public bool HasGlobalTrigger
        {
            get { return hasGTrig; }
            set { hasGTrig = value; }
        }

        public bool IsManualAction
        {
            get { return this.isManual; }
            set { this.isManual = value; }
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj as TriggeredMiner);
        }

        /// <summary>
        /// Compares only miner IDs, so two wrappers whose miners are both null are equal, since
        /// null equals null.
        /// </summary>
        public bool Equals(TriggeredMiner other)
        {
            if (other != null)
            {
                return other.Miner?.ID == this.Miner?.ID;
            }
            return false;
        }

        /// <summary>
        /// Keeps to Equals: the same ID gives the same hash, and a null miner hashes to 0.
        /// </summary>
        public override int GetHashCode()
        {
            if (this.Miner != null)
            {
                return this.Miner.ID.GetHashCode();
            }
            return 0.GetHashCode();
        }

        /// <summary>
        /// Skips null and empty strings, so AddMessage("") leaves Count unchanged.
        /// </summary>
        public void AddMessage(string msg)
        {
            if (!String.IsNullOrEmpty(msg))
            {
                this.Messages.Add(msg);
            }
        }

        public bool HasMessages()
        {
            return this.Messages.Count > 0;
        }

        /// <summary>
        /// A null list gives an empty result, and every wrapper gets the same isManual flag.
        /// </summary>
        public static TriggeredMinerList CreateTriggeredList(List<MinerBase> minerList, bool isManual = false)
        {
            TriggeredMinerList trigList = new TriggeredMinerList();
            if (minerList != null)
            {
                foreach (MinerBase currentMiner in minerList)
                {
                    trigList.Add(new TriggeredMiner(currentMiner, isManual));
                }
            }
            return trigList;
        }

        public static TriggeredMinerList CreateEmptyList()
        {
            TriggeredMinerList trigList = new TriggeredMinerList();
            return trigList;
        }

        /// <summary>
        /// Wrappers are built with isManual false, and the set merges them by ID, so two miners
        /// with ID 5 leave only the first one added.
        /// </summary>
        public static HashSet<TriggeredMiner> CreateTriggeredSet(HashSet<MinerBase> minerSet)
        {
            HashSet<TriggeredMiner> trigSet = new HashSet<TriggeredMiner>();
            if (minerSet != null)
            {
                foreach (MinerBase currentMiner in minerSet)
                {
                    trigSet.Add(new TriggeredMiner(currentMiner));
                }
            }
            return trigSet;
        }
    }
}
