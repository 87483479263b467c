/*
 * Manages the persisted user group list and makes sure an administrator group with ID 0 always
 * exists. Changes are written back to the security settings and the user group ID counter.
 */
using System.Collections.Generic;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.Settings;
using CaldeRia.Infrastructure.Shared.Security;
using GARVARO.Infrastructure;
using CaldeRia.App.Shared.Account;

internal sealed class UserGroupManager : CollectionManager<UserGroup>, IUserGroupCM
{
    public UserGroupManager()
        : base(PersistentConfig<ConfigData>.Data.SecuritySettings.UserGroupList, 1)
    {
        AddAdminGroupIfNeeded();
    }

    private void AddAdminGroupIfNeeded()
    {
        // A group already at ID 0 is kept as it is, whatever its name or privileges.
        if (GetById(0) == null) //admin group missing
        {
            UserGroup adminGroup = new UserGroup();

            adminGroup.Name = "Administrators";
            adminGroup.ID = 0;
            adminGroup.Mode = PrivilegeMode.Admin;
            adminGroup.Set = PrivilegeSet.All;

            // The group goes through the normal commit path, like any other group.
            CommitItem(adminGroup);
        }
    }

    protected override void UpdateOriginalList(List<UserGroup> originalList, int currentHighestId)
    {
        // Writes the list and the highest ID back into the configuration.
        configData.SecuritySettings.UserGroupList = originalList;
        configData.CollectionNextIdentifier.UserGroupId = currentHighestId;
    }
}
