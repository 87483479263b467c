/*
 * Versioned access-control options: switches for authentication, option protection and web pool
 * configuration, plus the user account and user group lists. The constructor creates both lists,
 * and Clone gives the copy lists of its own.
 */
using CaldeRia.App.Shared.Account;
using CaldeRia.Infrastructure.Components;
using System;
using System.Collections.Generic;

namespace CaldeRia.App.Shared.Settings
{
    [Serializable]
    public class SecuritySettings : ConfigVersion
    {
        #region Constructors

        public SecuritySettings()
        {
            // Both lists are created here, so a new instance never has a null list.
            this.UserAccountList = new List<UserAccount>();
            this.UserGroupList = new List<UserGroup>();
        }

        #endregion Constructors

        #region Properties

        public bool EnableAuth { get; set; }

        public bool ProtectOptions { get; set; }

        public bool EnableWebPoolConfig { get; set; }

        public List<UserAccount> UserAccountList { get; set; }
        public List<UserGroup> UserGroupList { get; set; }

        #endregion Properties
    
        public SecuritySettings Clone()
        {
            SecuritySettings clone = (SecuritySettings)this.MemberwiseClone();
            // New lists mean that adding or removing accounts and groups on the clone leaves the
            // original's lists as they were; the account and group objects are not cloned.
            clone.UserAccountList = new List<UserAccount>(this.UserAccountList);
            clone.UserGroupList = new List<UserGroup>(this.UserGroupList);
            return clone;
        }
}
}
