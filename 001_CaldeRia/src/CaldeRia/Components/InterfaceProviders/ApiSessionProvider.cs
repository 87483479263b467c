/*
 * Decides whether an HTTP API request may proceed, using the API switch and key from persistent
 * settings and the account ID in the query string. GetSessionUserGroup returns the user group
 * resolved from that account.
 */
using CaldeRia.Components.InterfaceProviders;
using CaldeRia.Entities.Settings;
using Nancy;
using GARVARO.Infrastructure;
using CaldeRia.App.Shared.Settings;
using CaldeRia.App.Shared.Account;
using CaldeRia.App.Shared.CollectionManagers;

namespace CaldeRia.Components.InterfaceProviders
{
    public class ApiSessionProvider : SessionProviderBase
    {
        const int InvalidGroupId = -1;
        private Request request;
        public ApiSessionProvider(Request request)
        {
            this.request = request;
        }

        public bool IsValidSession()
        {
            return PersistentConfig<ConfigData>.Data.InterfaceSettings.ApiEnabled && HasValidApiKey() && GetUserGroupId() != InvalidGroupId;
        }

        private bool HasValidApiKey()
        {
            if (PersistentConfig<ConfigData>.Data.InterfaceSettings.ApiKeyEnabled)
            {
                // The key comes from the "k" query parameter and must equal the stored key
                // exactly, case included; a missing or empty value fails.
                string apiKey = request.Query.k;

                if (!string.IsNullOrEmpty(apiKey) && apiKey.Equals(PersistentConfig<ConfigData>.Data.InterfaceSettings.ApiKey))
                    return true;

                return false;
            }

            return true;
        }
        
        private int GetUserGroupId()
        {
            // No "u" parameter yields group 0. A "u" that is not an integer, or matches no
            // account, yields -1, which makes IsValidSession false. Example: u=abc gives -1.
            int groupId = 0;
            string userUd = request.Query.u;

            if (!string.IsNullOrEmpty(userUd))
            {
                groupId = InvalidGroupId;

                if (int.TryParse(userUd, out int userAccountDbId))
                {
                    var userAccount = PersistentConfig<ConfigData>.Data.SecuritySettings.UserAccountList.Find(a=>a.ID==userAccountDbId);

                    if(userAccount!=null)
                        groupId= userAccount.UserGroupID;
                }
            }

            return groupId;
        }

        public UserGroup GetSessionUserGroup()
        {
            int groupId = GetUserGroupId();

            // Group 0 from a missing "u" is still looked up; only -1 returns null.
            if (groupId != InvalidGroupId)
                return ObjectContainer.Get<IUserGroupCM>().GetById(groupId);

            return null;
        }
    }
}
