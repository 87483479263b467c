/*
 * Describes one rule by ID, description and an enabled flag. Unlike SinglePoolModel and
 * GroupPoolModel, it does not implement IWebParam, and its ID is not nullable.
 */
using System.Runtime.Serialization;
using CaldeRia.Infrastructure.Cloud.CommandModels;

namespace CaldeRia.Infrastructure.Cloud.WebModels
{
    // ReSharper disable once ClassNeverInstantiated.Global
    public class RuleModel
    {
        #region Properties

        // ReSharper disable UnusedAutoPropertyAccessor.Global

        [DataMember(Name = "id")]
        public int ID { get; set; }

        public string Description { get; set; }

        public bool Enabled { get; set; }

        // ReSharper restore UnusedAutoPropertyAccessor.Global

        #endregion Properties
    }
}
