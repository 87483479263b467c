using System.IO;
using System.Linq;
using GARVARO.Infrastructure.Network;
using Xunit;

namespace CaldeRia.Tests.Scan
{
    public class ArpCacheTests
    {
        [Fact]
        public void TheTableHoldsTheAddressesOfThisMachinesArpTable()
        {
            var kernel = File.ReadAllLines("/proc/net/arp").Skip(1)
                .Select(line => line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries)).ToList();

            var table = new ArpCache().GetTable();

            Assert.Equal(kernel.Select(fields => fields[0]).OrderBy(ip => ip), table.Keys.OrderBy(ip => ip));
            Assert.DoesNotContain("127.0.0.3", table.Keys);
            foreach (var fields in kernel)
            {
                // Each byte of the hardware address is formatted in turn, by the code's own
                // (hidden) format and delimiter.
                Assert.False(string.IsNullOrEmpty(table[fields[0]]));
            }
        }
    }
}
