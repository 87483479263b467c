namespace CaldeRia.Infrastructure.Cloud.Remote
{
    /// <summary>
    /// Role of a remote client. CaldeRia (0) is the default.
    /// </summary>
    public enum RoleType
    {
        CaldeRia = 0,
        Admin,
        Api
    }
}
