using System;
using CaldeRia.Infrastructure.Contracts;

namespace CaldeRia.App.Shared.Account
{
    /// <summary>
    /// A user who may log in, and the user group that sets what the user may see and do.
    /// </summary>
    [Serializable]
    public class UserAccount : Configurable<UserAccount>
    {
        public UserAccount()
        {
        }

        public UserAccount(UserAccount copy)
        {
            this.CopyFromClone(copy);
        }

        public string Username { get; set; }

        public int UserGroupID { get; set; }

        /// <summary>
        /// Disabled accounts cannot log in or use an API key.
        /// </summary>
        public bool Enabled { get; set; } = true;

        public string ApiKey { get; set; }

        /// <summary>
        /// The cloud sub-account this user stands for.
        /// </summary>
        public string Email { get; set; }

        public string GetName()
        {
            return this.Username;
        }

        public override UserAccount Clone()
        {
            return new UserAccount(this);
        }

        public override void CopyFromClone(UserAccount clone)
        {
            base.CopyFromClone(clone);
            this.Username = clone.Username;
            this.UserGroupID = clone.UserGroupID;
            this.Enabled = clone.Enabled;
            this.ApiKey = clone.ApiKey;
            this.Email = clone.Email;
        }

        public override string GetDescription()
        {
            return this.Username;
        }
    }
}
