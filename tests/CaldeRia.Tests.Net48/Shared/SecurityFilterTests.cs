using System.Collections.Generic;
using System.Linq;
using CaldeRia.Infrastructure.Shared.Accounts;
using CaldeRia.Infrastructure.Shared.Mining;
using CaldeRia.Infrastructure.Shared.Security;
using Xunit;

namespace CaldeRia.Tests.Shared
{
    public class SecurityFilterTests
    {
        private class Group : ISharedUserGroup
        {
            public PrivilegeSet Set { get; set; }
            public PrivilegeMode Mode { get; set; }
            public PrivilegeSet PoolSet { get; set; }
            public List<int> SelectedMinerList { get; set; } = new List<int>();
            public List<int> SelectedGroupList { get; set; } = new List<int>();
            public List<int> SelectedPoolList { get; set; } = new List<int>();
            public SecureFeatures SecureFeatures { get; set; }
        }

        private class Miner : ISharedMiner
        {
            public int ID { get; set; }
            public int GroupID { get; set; }
        }

        private class Tree : ISharedMinerGroupTree
        {
            public int ID { get; set; }
            public int ParentGroupId { get; set; }
        }

        private class Pool : ISharedSinglePool
        {
            public int ID { get; set; }
        }

        private class Note : ISharedNotification
        {
            public int MinerID { get; set; }
        }

        private static readonly List<ISharedMiner> Miners = new List<ISharedMiner>
        {
            new Miner { ID = 1, GroupID = 5 }, new Miner { ID = 2, GroupID = 10 }, new Miner { ID = 3, GroupID = 7 }
        };

        private static SecurityFilter Filter()
        {
            return new SecurityFilter(
                id => new SharedMinerGroup { Miner = Miners.FirstOrDefault(m => m.ID == id) },
                id => new Pool { ID = id });
        }

        private static Group Operator()
        {
            return new Group
            {
                Mode = PrivilegeMode.FullMiner, Set = PrivilegeSet.Specify, PoolSet = PrivilegeSet.Specify,
                SelectedMinerList = { 1 }, SelectedGroupList = { 10 }, SelectedPoolList = { 30 }
            };
        }

        [Fact]
        public void SpecifiedGroupSeesOnlyItsMinersPoolsAndNotifications()
        {
            var filter = Filter();
            var group = Operator();

            Assert.Equal(new[] { 1, 2 }, filter.FilterMiners(Miners, new HashSet<int>(), group).Select(m => m.ID));
            Assert.Equal(new[] { 30 }, filter.FilterPools(new List<ISharedSinglePool> { new Pool { ID = 30 }, new Pool { ID = 31 } }, group).Select(p => p.ID));

            var notes = new List<ISharedNotification> { new Note { MinerID = 0 }, new Note { MinerID = 2 }, new Note { MinerID = 3 } };
            Assert.Equal(new[] { 0, 2 }, filter.FilterNotifications(notes, group).Select(n => n.MinerID));

            group.Mode = PrivilegeMode.Admin;
            Assert.Same(Miners, filter.FilterMiners(Miners, new HashSet<int>(), group));
        }

        [Fact]
        public void GroupTreeShowsParentsOfSelectedGroupsAndOfSelectedMinersGroups()
        {
            var groups = new List<ISharedMinerGroupTree>
            {
                new Tree { ID = 4, ParentGroupId = -1 }, new Tree { ID = 5, ParentGroupId = 4 },
                new Tree { ID = 9, ParentGroupId = -1 }, new Tree { ID = 10, ParentGroupId = 9 },
                new Tree { ID = 7, ParentGroupId = -1 }
            };

            var visible = Filter().FilterMinerGroups(groups, Miners, Operator()).Select(g => g.ID);

            Assert.Equal(new[] { 4, 5, 9, 10 }, visible);
        }

        [Fact]
        public void PerMinerAccessNeedsTheFeatureSwitchAndWriteMode()
        {
            var filter = Filter();
            var group = Operator();

            Assert.True(filter.HasAccess(SecureFeatureType.MinerOperation, 2, group));
            Assert.False(filter.HasAccess(SecureFeatureType.MinerOperation, 3, group));
            Assert.False(filter.HasAccess(SecureFeatureType.MinerConfig, 2, group));

            group.SecureFeatures = new SecureFeatures { MinerConfig = true };
            Assert.True(filter.HasAccess(SecureFeatureType.MinerConfig, 2, group));

            group.Mode = PrivilegeMode.ViewOnly;
            Assert.False(filter.HasAccess(SecureFeatureType.MinerOperation, 2, group));
            Assert.True(filter.HasAccess(SecureFeatureType.MinerView, 2, group));
        }

        [Fact]
        public void FinancialSwitchHidesAccountValuesAndBalances()
        {
            var group = Operator();
            group.SecureFeatures = new SecureFeatures { BalanceDetails = true };
            Assert.True(SecurityFilter.HasAccessToFeature(SecureFeatureType.AccountVisibility, group));
            Assert.True(SecurityFilter.HasAccessToFeature(SecureFeatureType.Monitoring_Account, group));

            group.SecureFeatures.FinancialDetails = false;
            Assert.False(SecurityFilter.HasAccessToFeature(SecureFeatureType.AccountVisibility, group));
            Assert.False(SecurityFilter.HasAccessToFeature(SecureFeatureType.Monitoring_Account, group));
        }
    }
}
