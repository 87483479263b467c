/*
 * Names one managed template by a numeric ID, which DataMember labels as id.
 */
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Cloud.WebModels
{
    public class ManagedTemplateModel
    {
        public ManagedTemplateModel()
        {
        }

        [DataMember(Name = "id")]
        public int ID { get; set; }
        public string Name { get; set; }
    }
}
