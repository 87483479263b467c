using System;
using CaldeRia.Infrastructure.Intelligence;

namespace CaldeRia.Infrastructure.Mining.Pools
{
    /// <summary>
    /// The profit-switching settings kept for one online service.
    /// </summary>
    [Serializable]
    public class PredefinedPoolProvider
    {
        public OnlineServiceType ServiceType { get; set; }
    }
}
