using System;
using System.Collections.Generic;
using CaldeRia.App.Shared.Account;
using CaldeRia.App.Shared.Application.Security;
using CaldeRia.App.Shared.Settings;
using CaldeRia.App.Shared.Settings.Web;
using GARVARO.Infrastructure;
using Nancy.Security;

namespace CaldeRia.Components.InterfaceProviders
{
    /// <summary> How the web interface and its API sign users in. </summary>
    public enum RpcAuthenticationType
    {
        None,
        /// <summary> The one user name and password of the interface settings. </summary>
        PasswordOnly,
        /// <summary> The user accounts of the security settings. </summary>
        Database
    }

    public static class InterfaceSettingsExtensions
    {
        /// <summary> The web authentication mode of the settings as the web host reads it. </summary>
        public static RpcAuthenticationType GetAuthorizationType(this InterfaceSettings settings)
        {
            switch (settings.GetWebAuthenticationMode())
            {
                case AuthType.Basic:
                    return RpcAuthenticationType.PasswordOnly;
                case AuthType.BasicSecureTokenApi:
                    return RpcAuthenticationType.Database;
                default:
                    return RpcAuthenticationType.None;
            }
        }
    }

    /// <summary> A signed-in web user and the user group that sets what the user sees. </summary>
    public class WebUserIdentity : IUserIdentity
    {
        public string UserName { get; set; }

        public IEnumerable<string> Claims { get; set; } = new List<string>();

        public int UserId { get; set; }

        public int UserGroupId { get; set; }
    }

    /// <summary>
    /// Signs a web user in against the enabled user accounts; an account's API key is its web
    /// password.
    /// </summary>
    public class DatabaseSessionProvider
    {
        private readonly bool isApi;
        private UserAccount account;

        public DatabaseSessionProvider(bool isApi)
        {
            this.isApi = isApi;
        }

        public UserAuthResult AuthenticateUser(string username, string password)
        {
            account = PersistentConfig<ConfigData>.Data.SecuritySettings.UserAccountList.Find(a => a.Enabled && string.Equals(a.Username, username, StringComparison.OrdinalIgnoreCase));
            if (account == null)
                return UserAuthResult.InvalidUser;
            if (string.IsNullOrEmpty(account.ApiKey) || account.ApiKey != password)
                return UserAuthResult.InvalidPassword;
            return UserAuthResult.Success;
        }

        /// <summary> The id of the account signed in by AuthenticateUser. </summary>
        public int GetUID()
        {
            return account?.ID ?? -1;
        }
    }
}
