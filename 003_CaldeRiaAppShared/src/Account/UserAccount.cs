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
        }

        public override string GetDescription()
        {
            return this.Username;
        }
    }
}
