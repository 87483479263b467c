using CaldeRia.App.Shared.Account;
using CaldeRia.Infrastructure.Shared.Security;
using System.Collections.Generic;

namespace CaldeRia.App.Shared.CollectionManagers
{
    public class UserGroupCollectionManager : CollectionManager<UserGroup>, IUserGroupCM
    {
        public UserGroupCollectionManager() : base(configData.SecuritySettings.UserGroupList, configData.CollectionNextIdentifier.UserGroupId)
        {
            // Checked by ID rather than name, so a renamed administrator group is not added again.
            if (GetById(0) == null)
            {
                var adminGroup = new UserGroup { ID = 0, Name = "Administrators", Mode = PrivilegeMode.Admin, Set = PrivilegeSet.All };
                CommitItem(adminGroup);
            }
        }

        protected override void UpdateOriginalList(List<UserGroup> originalList, int currentHighestId)
        {
            configData.SecuritySettings.UserGroupList = originalList;
            configData.CollectionNextIdentifier.UserGroupId = currentHighestId;
        }
    }
}
