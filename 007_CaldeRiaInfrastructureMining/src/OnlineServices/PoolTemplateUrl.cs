/*
 * Pairs a provider type with a URL in a plain settable data holder.
 */
using CaldeRia.Infrastructure.Intelligence;
using Newtonsoft.Json;
using GARVARO.Infrastructure;

namespace CaldeRia.Infrastructure.Mining.OnlineServices
{
    public class PoolTemplateUrl
    {
        public Intelligence.OnlineServiceType ProviderType { get; set; }
        public string Url { get; set; }
    }
}
