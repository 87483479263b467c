/*
 * Returns the raw data for one online service type as a string.
 */
using CaldeRia.Infrastructure.Intelligence;



namespace CaldeRia.Infrastructure.Mining.OnlineServices
{
    public interface IApiDataProvider
    {
        string GetData(OnlineServiceType serviceType);
    }
}
