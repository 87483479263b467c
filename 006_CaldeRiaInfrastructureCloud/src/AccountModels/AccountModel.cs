using System.Collections.Generic;

namespace CaldeRia.Infrastructure.Cloud.AccountModels {
    /// <summary>
    /// Cloud Account holding the user accounts and user groups
    /// </summary>
    public class AccountModel {
        /// <summary>
        /// These lists are public fields, not properties, and may be null until filled.
        /// </summary>
        public List<UserAccountModel> UserAccounts;
        public List<UserGroupModel> UserGroups;
    }
}
