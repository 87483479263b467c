using System.Collections.Generic;
using System.Linq;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.Settings;
using CaldeRia.Components.Intelligence.Providers;
using CaldeRia.Components.ProfitSwitching.Pools;
using CaldeRia.Infrastructure.Components;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Pool;
using CaldeRia.Infrastructure.Contracts.Settings;
using CaldeRia.Infrastructure.Contracts.Status;
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Tests.Coins;
using GARVARO.Infrastructure;
using Xunit;

namespace CaldeRia.Tests.Profit
{
    public class SwitchingRuleTests
    {
        [Fact]
        public void ANewPoolReplacesTheCurrentOneOnlyWhenItEarnsMoreByTheThreshold()
        {
            CoinProgram.Run(dir =>
            {
                PersistentConfig<ConfigData>.Data.ProfitSwitchingSettings.ProfitThresholdPercent = 5;
                var list = new PoolProfitList();
                var current = Ranked(1.0);

                Assert.True(list.ComparePoolProfit(null, Ranked(0.5)));
                Assert.False(list.ComparePoolProfit(current, Ranked(1.04)));
                Assert.True(list.ComparePoolProfit(current, Ranked(1.06)));
                Assert.False(list.ComparePoolProfit(current, current));
            });
        }

        [Fact]
        public void AMinersReportedPoolsBecomeTheConfiguredOnesWithItsRuntimeIds_AndOnesWithoutCoinOrHashrateGetNoProfit()
        {
            CoinProgram.Run(dir =>
            {
                var pools = ObjectContainer.Get<ISinglePoolCM>();
                var configured = pools.CreateNewItem();
                configured.Url = "stratum+tcp://pool.example:3333";
                configured.Coin = ObjectContainer.Get<ICoinStore>().GetCoinByName("ETC", "etchash");
                pools.CommitItem(configured);
                var miner = new ExternalMiner { ID = 7 };
                miner.StatusUpdate = new StatusUpdate(7)
                {
                    PoolStatusList = new List<PoolStatus>
                    {
                        new PoolStatus { RuntimeId = 0, Priority = 0, Url = "stratum+tcp://other.example:1", State = PoolState.Disabled },
                        new PoolStatus { RuntimeId = 1, Priority = 2, Url = "stratum+tcp://unknown.example:2", State = PoolState.Enabled },
                        new PoolStatus { RuntimeId = 2, Priority = 1, Url = "STRATUM+TCP://pool.example:3333", State = PoolState.Enabled }
                    }
                };

                var provider = new PoolProvider();
                var list = provider.GetActivePoolList(miner, false, true, true);

                Assert.Equal(new[] { "stratum+tcp://pool.example:3333", "stratum+tcp://unknown.example:2" }, list.Select(p => ((SinglePool)p).Url));
                Assert.Equal(2, pools.GetById(configured.ID).PoolRuntimeIds[7]);
                Assert.Equal(configured.ID, ((SinglePool)provider.GetActive(miner)).ID);
                // No profit without a coin with stats and a hashrate of its algorithm in the profile.
                Assert.False(new PoolProfit((SinglePool)list[1], new List<AlgorithmSettings> { new AlgorithmSettings("etchash", 500, MetricPrefix.Mega) }).ProfitCalculation());
                Assert.False(new PoolProfit((SinglePool)list[0], new List<AlgorithmSettings> { new AlgorithmSettings("kawpow", 20, MetricPrefix.Mega) }).ProfitCalculation());
            });
        }

        private static PoolProfit Ranked(double profit)
        {
            var pool = new PoolProfit(new SinglePool(), new List<AlgorithmSettings>());
            typeof(PoolProfit).GetProperty("Profit").SetValue(pool, profit);
            return pool;
        }
    }
}
