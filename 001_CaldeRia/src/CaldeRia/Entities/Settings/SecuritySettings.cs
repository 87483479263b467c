using CaldeRia.Entities.Account;
using System;
using System.Collections.Generic;

namespace CaldeRia.Entities.Settings
{
    /// <summary>
    /// Authentication switches plus the user account and group lists.
    /// </summary>
    [Serializable]
    public class SecuritySettings
    {
        #region Constructors

        /// <summary>
        /// Both lists are created here, so a new instance never holds null lists; a deserializer
        /// may still replace them.
        /// </summary>
        public SecuritySettings()
        {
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
    }
}
