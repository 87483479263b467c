/*
 * Holds one user group's privilege settings as plain settable properties for the ISharedUserGroup
 * interface. Nothing here validates or initializes them, so each list and reference-type property
 * stays null until assigned.
 */
using System.Collections.Generic;

using CaldeRia.Infrastructure.Shared.Accounts;
using CaldeRia.Infrastructure.Shared.Security;

namespace CaldeRia.Infrastructure.Cloud.AccountModels {

    /// <summary>
    /// User Group Class
    /// </summary>
    public class UserGroupModel : ISharedUserGroup {

        public int Id { get; set; }

        public PrivilegeSet Set { get; set; }

        public PrivilegeMode Mode { get; set; }

        public PrivilegeSet PoolSet { get; set; }

        /// <summary>
        /// Holds integer ids; nothing here checks for duplicates or order.
        /// </summary>
        public List<int> SelectedMinerList { get; set; }

        public List<int> SelectedGroupList { get; set; }

        public List<int> SelectedPoolList { get; set; }

        public SecureFeatures SecureFeatures { get; set; }
    }
}
