using CaldeRia.Infrastructure.Intelligence;

/// <summary>
/// The name an online service's entries carry: its type's name.
/// </summary>
internal static class OnlineServiceHelper
{
    public static string GetDisplayName(OnlineServiceType serviceType)
    {
        return serviceType.ToString();
    }
}
