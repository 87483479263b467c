namespace CaldeRia.Infrastructure.Cloud.WebModels.Pools
{
    // ReSharper disable once ClassNeverInstantiated.Global
    public class PoolMappingModel
    {
        #region Properties

        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        public int PoolId { get; set; }

        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        public int Priority { get; set; }

        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        public int Quota { get; set; }

        #endregion Properties
    }
}
