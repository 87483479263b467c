using System.Collections.Generic;
using CaldeRia.App.Shared.Intelligence.History;
using Xunit;

namespace CaldeRia.Tests.App
{
    public class GraphMergeTests
    {
        [Fact]
        public void TwoMinersHashrateIsSummedAndShownInTheFactorReported()
        {
            var merge = new GraphMerge();
            merge.Add(GraphType.Hashrate, "ETH", 300, 1000, new List<double> { 40000, -1, 60000 });
            merge.Add(GraphType.Hashrate, "ETH", 300, 1000, new List<double> { 20000, 30000, 30000 });

            var eth = merge.GetHashrateForCoin("ETH");

            // A peak of 90 000 000 is reported in M (factor 1e6), the values divided by it.
            Assert.Equal(1e6, eth.ValueFactor);
            Assert.Equal(new List<double> { 60, 30, 90 }, eth.Values);
            Assert.Equal(300, eth.ResolutionSeconds);
        }
    }
}
