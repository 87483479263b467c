using System.Collections.Generic;

namespace CaldeRia.Infrastructure.Cloud.WebModels
{
    // ReSharper disable once ClassNeverInstantiated.Global
    public class SoftwareAlgorithmModel
    {
        #region Properties

        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        public string EngineType { get; set; }

        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        public string DisplayName { get; set; }

        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        public List<string> Algorithms { get; set; }

        #endregion Properties
    }
}
