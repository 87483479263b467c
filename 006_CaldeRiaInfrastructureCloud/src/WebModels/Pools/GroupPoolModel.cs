/*
 * Describes one pool group by an optional ID, a description and a list of pool mappings, each
 * holding a pool ID, a priority and a quota. It implements IWebParam, as SinglePoolModel also
 * does.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using CaldeRia.Infrastructure.Cloud.CommandModels;

namespace CaldeRia.Infrastructure.Cloud.WebModels.Pools
{
    // ReSharper disable once ClassNeverInstantiated.Global
    public class GroupPoolModel : IWebParam
    {
        #region Constructors

        public GroupPoolModel()
        {
            // The list starts empty rather than null, but the public setter still lets a caller or
            // deserializer replace it with null.
            this.Pools = new List<PoolMappingModel>();
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// The ID is nullable, so a group that has no ID yet can still be represented.
        /// </summary>
        [DataMember(Name = "id")]
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        public int? ID { get; set; }

        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        public string Description { get; set; }

        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        public List<PoolMappingModel> Pools { get; set; }

        #endregion Properties
    }
}
