/*
 * Holds a miner's status: the text lines, seconds since start, and the main and extra state codes.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;

// ReSharper disable once CheckNamespace


namespace CaldeRia.Infrastructure.Cloud.WebModels
{
    public class StatusInfoModel
    {
        public StatusInfoModel()
        {
        }

        /// <summary>
        /// Both serializers skip this and FormattedStatusLine3, and no constructor sets them, so
        /// both start null.
        /// </summary>
        [JsonIgnore]
        [IgnoreDataMember]
        public string CombinedDisplay { get; set; }

        [JsonIgnore]
        [IgnoreDataMember]
        public string FormattedStatusLine3 { get; set; }

        public string StatusDisplay { get; set; }

        public string StatusLine3 { get; set; }

        public int SecondsSinceStart { get; set; }

        public MinerStateModel State { get; set; }

        public MinerStateExtraModel StateExtra { get; set; }

        public LinePropertyModel Line3Ex { get; set; }
    }
}
