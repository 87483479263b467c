using CaldeRia.App.Shared.Account;

namespace CaldeRia.App.Shared.Application.Security
{
    /// <summary>
    /// Who a connection is authenticated as: the user account and its user group.
    /// </summary>
    public class AuthScope
    {
        public UserAccount UserAccount { get; set; }

        public UserGroup UserGroup { get; set; }
    }
}
