using System.Collections.Generic;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.CurtailRules;
using CaldeRia.App.Shared.Rules;
using CaldeRia.App.Shared.Rules.RuleTrigger;
using CaldeRia.App.Shared.Settings;
using CaldeRia.Infrastructure.Contracts.Miner;
using GARVARO.Infrastructure;
using Xunit;

namespace CaldeRia.Tests.Curtail
{
    public class CurtailStateTriggerTests
    {
        private static readonly TriggeredMinerList TwoMiners = TriggeredMiner.CreateTriggeredList(new List<MinerBase>
        {
            new ExternalMiner { ID = 1, Hostname = "127.0.0.1:4028" },
            new ExternalMiner { ID = 2, Hostname = "127.0.0.1:4029" }
        }, false);

        private static int Fired(int curtailRuleId, CurtailState onState)
        {
            return new CurtailStateTrigger { CurtailRuleId = curtailRuleId, TriggerOnState = onState }.Check(TwoMiners).Count;
        }

        /// <summary>
        /// A rule without an API key is None, not Inactive; a rule whose download fails (the
        /// provider's address is a hidden string, no address here) is Inactive; a trigger on a rule
        /// that is not in the list never fires.
        /// </summary>
        [Fact]
        public void TheTriggerFiresForAllItsMinersOnlyWhenItsRuleIsInTheStateItWaitsFor()
        {
            ObjectContainer.Reset();
            try
            {
                var config = new ConfigData();
                config.CurtailRuleList.Add(new CurtailRule { ID = 1, ApiKey = "key-1", ProviderParameter = "site-1" });
                config.CurtailRuleList.Add(new CurtailRule { ID = 2, ProviderParameter = "site-2" });
                ObjectContainer.AddSingleton(config);
                ObjectContainer.AddSingleton<ICurtailRuleCM>(new CurtailRuleCollectionManager());

                Assert.Equal(2, Fired(1, CurtailState.Inactive));
                Assert.Equal(0, Fired(1, CurtailState.Active));
                Assert.Equal(2, Fired(2, CurtailState.None));
                Assert.Equal(0, Fired(2, CurtailState.Inactive));
                Assert.Equal(0, Fired(3, CurtailState.None));
            }
            finally
            {
                ObjectContainer.Reset();
            }
        }
    }
}
