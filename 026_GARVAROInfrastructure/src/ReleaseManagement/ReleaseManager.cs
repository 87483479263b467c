namespace GARVARO.Infrastructure.ReleaseManagement
{
    /// <summary>
    /// Handle on the program's releases, passed to the platform's remote upgrade; its callers use no
    /// member of it yet.
    /// </summary>
    public class ReleaseManager
    {
    }
}
