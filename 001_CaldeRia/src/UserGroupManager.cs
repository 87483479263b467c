using CaldeRia.Components.CollectionManagers;
using CaldeRia.Entities.Account;
using CaldeRia.Entities.Settings;
using GARVARO.Infrastructure;

internal sealed class UserGroupManager : CollectionManager<UserGroup>
{
    public UserGroupManager()
        : base(PersistentConfig<ConfigData>.Data.SecuritySettings.UserGroupList, 1)
    {
        // Runs on every construction, so the list always holds a group with ID 0 after startup.
        AddAdminGroupIfNeeded();
    }

    private void AddAdminGroupIfNeeded()
    {
        // Checked by ID rather than name, so a renamed administrator group is not added again.
        if (GetItemByID(0) == null) //admin group missing
        {
            UserGroup adminGroup = new UserGroup();

            adminGroup.Name = "Administrators";
            adminGroup.ID = 0;
            adminGroup.Mode = PrivilegeMode.Admin;
            adminGroup.Set = PrivilegeSet.All;

            AddAndSetID(adminGroup);
        }
    }
}
