using System;
using CaldeRia.Infrastructure.Contracts;

namespace CaldeRia.Infrastructure.Mining.Pools
{
    /// <summary>
    /// A stored pool service, predefined or user defined.
    /// </summary>
    [Serializable]
    public class PoolService : Configurable<PoolService>
    {
        public override PoolService Clone()
        {
            return (PoolService)this.MemberwiseClone();
        }
    }
}
