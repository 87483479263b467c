using System.Linq;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.Infrastructure.Cloud.AccountModels;
using GARVARO.Infrastructure;

namespace CaldeRia.App.Shared.WebModels
{
    /// <summary>
    /// The sub-accounts of the cloud upload (the user accounts with an e-mail) and the user groups
    /// that limit what each may see and do.
    /// </summary>
    public class AccountModelProvider : AccountModel
    {
        public void Populate()
        {
            UserAccounts = ObjectContainer.Get<IUserAccountCM>().GetAll()
                .Where(a => a.Enabled && !string.IsNullOrEmpty(a.Email))
                .Select(a => new UserAccountModel { Email = a.Email, UserGroupId = a.UserGroupID }).ToList();
            UserGroups = ObjectContainer.Get<IUserGroupCM>().GetAll().Select(g => new UserGroupModel
            {
                Id = g.ID,
                Set = g.Set,
                Mode = g.Mode,
                PoolSet = g.PoolSet,
                SelectedMinerList = g.SelectedMinerList,
                SelectedGroupList = g.SelectedGroupList,
                SelectedPoolList = g.SelectedPoolList,
                SecureFeatures = g.SecureFeatures
            }).ToList();
        }
    }
}
