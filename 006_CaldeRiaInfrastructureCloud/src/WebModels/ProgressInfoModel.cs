using Newtonsoft.Json;
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Cloud.WebModels
{
    // ReSharper disable once ClassNeverInstantiated.Global
    public class ProgressInfoModel
    {
        #region Constructors

        /// <summary>
        /// CombinedDisplay starts empty, not null, so local string building can append without a
        /// null check.
        /// </summary>
        public ProgressInfoModel()
        {
            this.CombinedDisplay = string.Empty;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Never serialized by either Newtonsoft.Json or data contracts; only the individual lines
        /// and counters are sent.
        /// </summary>
        [JsonIgnore]
        [IgnoreDataMember]
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        public string CombinedDisplay { get; set; }

        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        public string LineCompact { get; set; }

        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        public string Line1 { get; set; }

        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        public string Line2 { get; set; }

        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        public string Line3 { get; set; }

        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        public long AcceptedValue { get; set; }

        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        public long RejectedValue { get; set; }

        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        public long HwErrorsValue { get; set; }

        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        public bool? IsCustomLine1 { get; set; }

        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        public bool? IsCustomLine2 { get; set; }

        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        public bool? IsCustomLine3 { get; set; }

        #endregion Properties
    }
}
