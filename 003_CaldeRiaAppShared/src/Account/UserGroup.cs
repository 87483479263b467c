using System;
using System.Collections.Generic;
using CaldeRia.Infrastructure.Contracts;
using CaldeRia.Infrastructure.Shared.Accounts;
using CaldeRia.Infrastructure.Shared.Security;

namespace CaldeRia.App.Shared.Account
{
    /// <summary>
    /// A group of user accounts and what its members may see and do: which miners, miner groups
    /// and pools, and which features.
    /// </summary>
    [Serializable]
    public class UserGroup : Configurable<UserGroup>, ISharedUserGroup
    {
        public UserGroup()
        {
        }

        public UserGroup(UserGroup copy)
        {
            this.CopyFromClone(copy);
        }

        public string Name { get; set; }

        public PrivilegeSet Set { get; set; }

        public PrivilegeMode Mode { get; set; }

        public bool IsAdmin => this.Mode == PrivilegeMode.Admin;

        public PrivilegeSet PoolSet { get; set; }

        public List<int> SelectedMinerList { get; set; } = new List<int>();

        public List<int> SelectedGroupList { get; set; } = new List<int>();

        public List<int> SelectedPoolList { get; set; } = new List<int>();

        public SecureFeatures SecureFeatures { get; set; } = new SecureFeatures();

        public override UserGroup Clone()
        {
            return new UserGroup(this);
        }

        public override void CopyFromClone(UserGroup clone)
        {
            base.CopyFromClone(clone);
            this.Name = clone.Name;
            this.Set = clone.Set;
            this.Mode = clone.Mode;
            this.PoolSet = clone.PoolSet;
            this.SelectedMinerList = new List<int>(clone.SelectedMinerList);
            this.SelectedGroupList = new List<int>(clone.SelectedGroupList);
            this.SelectedPoolList = new List<int>(clone.SelectedPoolList);
            this.SecureFeatures = clone.SecureFeatures;
        }

        public override string GetDescription()
        {
            return this.Name;
        }
    }
}
