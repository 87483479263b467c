using System;
using System.Collections.Concurrent;

namespace CaldeRia.App.Shared.Intelligence.Rules
{
    /// <summary>
    /// Tracks per miner when a condition first held, so a rule fires only after the condition has
    /// held longer than the configured number of seconds.
    /// </summary>
    public class RuleDurationCondition
    {
        private int durationInSeconds;
        private bool specifyDuration;
        private readonly ConcurrentDictionary<int, DateTime> minerConditionMetTimeDict = new ConcurrentDictionary<int, DateTime>();
        private bool shouldTrigger;
        private bool doCheck;


        public bool ShouldTrigger { get { return this.shouldTrigger; } set { this.shouldTrigger = value; } }


        public void InitCheck(bool specifyDuration, int duration)
        {
            this.specifyDuration = specifyDuration;
            this.durationInSeconds = duration;
        }


        /// <summary>
        /// The first call for a miner only records the time; a later call triggers once strictly
        /// more than durationInSeconds have passed, e.g. with 60, a call 61 seconds after the
        /// first.
        /// </summary>
        public void ConditionsMet(int minerId)
        {
            this.doCheck = true;

            //are we specifying duration at all?
            if (specifyDuration)
            {
                //checking last time when the condition was met
                if (minerConditionMetTimeDict.TryGetValue(minerId, out DateTime firstConditionTimeUtc))
                {
                    //check if we passed specified seconds
                    if (DateTime.UtcNow > firstConditionTimeUtc.AddSeconds(durationInSeconds))
                    {
                        //indeed, we are past configured delay so we can use this miner
                        this.ShouldTrigger = true;
                    }
                }
                else
                {
                    //first time the condition is met, storing the time in the dict
                    minerConditionMetTimeDict.TryAdd(minerId, DateTime.UtcNow);
                }
            }
            else
            {
                //trigger immediately
                ShouldTrigger = true;
            }
        }

        /// <summary>
        /// Call before evaluating each miner, since it clears both flags for that miner.
        /// </summary>
        public void NextMiner()
        {
            this.ShouldTrigger = false;
            this.doCheck = false;
        }


        public void FinalizeMiner(int minerId)
        {
            //if he is no good
            if (!ShouldTrigger && !doCheck)
            {
                //remove
                minerConditionMetTimeDict.TryRemove(minerId, out DateTime firstConditionTimeUtc);
            }
        }
    }
}
