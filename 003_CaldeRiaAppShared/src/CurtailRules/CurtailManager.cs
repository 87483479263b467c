using GARVARO.Infrastructure;
using CaldeRia.App.Shared.CurtailRules.Providers.Cpower;
using System;
using System.Collections.Generic;

namespace CaldeRia.App.Shared.CurtailRules
{
    /// <summary>
    /// Evaluates the curtail rules once a minute at most, on the rule manager's loop, and logs each
    /// rule whose curtailment state changed; the curtail trigger reads the same evaluator.
    /// </summary>
    public class CurtailManager
    {
        private readonly Dictionary<int, CurtailState> lastStates = new Dictionary<int, CurtailState>();
        private DateTime lastRunUtc = DateTime.MinValue;

        public void PossibleRun()
        {
            if (DateTime.UtcNow - lastRunUtc < TimeSpan.FromMinutes(1))
            {
                return;
            }
            lastRunUtc = DateTime.UtcNow;

            foreach (var rule in new List<CurtailRule>(ObjectContainer.Get<Settings.ConfigData>().CurtailRuleList))
            {
                var state = Singleton<CpowerManager>.Instance.GetState(rule);
                if (!lastStates.TryGetValue(rule.ID, out var last) || last != state)
                {
                    lastStates[rule.ID] = state;
                    Logger.LogInfo("Curtail rule " + rule.GetDescription() + ": " + state);
                }
            }
        }
    }
}
