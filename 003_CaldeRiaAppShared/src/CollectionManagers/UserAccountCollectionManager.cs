using CaldeRia.App.Shared.Account;
using System;
using System.Collections.Generic;

namespace CaldeRia.App.Shared.CollectionManagers
{
    public class UserAccountCollectionManager : CollectionManager<UserAccount>, IUserAccountCM
    {
        public UserAccountCollectionManager() : base(configData.SecuritySettings.UserAccountList, configData.CollectionNextIdentifier.UserAccountId)
        {
        }

        protected override void UpdateOriginalList(List<UserAccount> originalList, int currentHighestId)
        {
            configData.SecuritySettings.UserAccountList = originalList;
            configData.CollectionNextIdentifier.UserAccountId = currentHighestId;
        }

        public UserAccount GetCloudUserAccount(string email)
        {
            if (string.IsNullOrEmpty(email))
            {
                return null;
            }
            return GetAll().Find(d => d.Enabled && string.Equals(d.Email, email, StringComparison.OrdinalIgnoreCase));
        }

        public UserAccount GetByUsername(string username)
        {
            return GetAll().Find(d => string.Equals(d.Username, username, StringComparison.OrdinalIgnoreCase));
        }

        public UserAccount GetEnabledByUsername(string username)
        {
            var account = GetByUsername(username);
            return account != null && account.Enabled ? account : null;
        }

        public UserAccount GetEnabledById(int id)
        {
            var account = GetById(id);
            return account != null && account.Enabled ? account : null;
        }

        public UserAccount GetEnabledByApiKey(string apiKey)
        {
            if (string.IsNullOrEmpty(apiKey))
            {
                return null;
            }
            return GetAll().Find(d => d.Enabled && d.ApiKey == apiKey);
        }

        public List<UserAccount> GetAllEnabled()
        {
            return GetAll().FindAll(d => d.Enabled);
        }
    }
}
