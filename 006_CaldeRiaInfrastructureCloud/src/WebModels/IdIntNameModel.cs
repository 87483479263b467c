/*
 * Pairs an integer id with a name so both can be passed as one web parameter.
 */
using CaldeRia.Infrastructure.Cloud.CommandModels;
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Cloud.WebModels
{
    public class IdIntNameModel : IWebParam
    {
        public IdIntNameModel()
        {
        }

        /// <summary>
        /// The description argument is stored in Name, and no check is made on either value.
        /// </summary>
        public IdIntNameModel(int id, string description)
        {
            ID = id;
            Name = description;
        }

        [DataMember(Name = "id")]
        public int ID { get; set; }

        public string Name { get; set; }
    }
}
