/*
 * Collection manager for UserAccount entities. It adds lookups by cloud email, username, id and
 * API key, variants named Enabled, and a list of all enabled accounts.
 */
using CaldeRia.Infrastructure.Entities;
using CaldeRia.App.Shared.Account;
using System.Collections.Generic;

namespace CaldeRia.App.Shared.CollectionManagers
{
    public interface IUserAccountCM: ICollectionManager<UserAccount>
    {
        UserAccount GetCloudUserAccount(string email);
        UserAccount GetByUsername(string username);
        UserAccount GetEnabledByUsername(string username);
        UserAccount GetEnabledById(int id);
        UserAccount GetEnabledByApiKey(string apiKey);
        List<UserAccount> GetAllEnabled();
    }
}
