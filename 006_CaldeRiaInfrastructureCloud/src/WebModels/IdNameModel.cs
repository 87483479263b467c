/*
 * Pairs a string id with a name so both can be passed as one web parameter.
 */
using CaldeRia.Infrastructure.Cloud.CommandModels;
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Cloud.WebModels
{
    public class IdNameModel : IWebParam
    {
        public IdNameModel()
        {
        }

        /// <summary>
        /// The description argument becomes Name. Both values, including null, are stored exactly
        /// as given.
        /// </summary>
        public IdNameModel(string id, string description)
        {
            ID = id;
            Name = description;
        }

        [DataMember(Name = "id")]
        public string ID { get; set; }

        public string Name { get; set; }
    }
}
