using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Cloud.WebModels
{
    // ReSharper disable once ClassNeverInstantiated.Global
    public class PriorityInfoModel
    {
        #region Properties

        /// <summary>
        /// Excluded from both Newtonsoft.Json and data-contract serialization, so CombinedDisplay
        /// never crosses the wire; only Priority and Quota do.
        /// </summary>
        [JsonIgnore]
        [IgnoreDataMember]
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        public string CombinedDisplay { get; set; }

        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        public int Priority { get; set; }

        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        public int Quota { get; set; }

        #endregion Properties
    }
}
