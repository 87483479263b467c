/*
 * Describes a host as a web parameter, with hostname, description, protocol version and a
 * remote-proxy flag.
 */
using CaldeRia.Infrastructure.Cloud.CommandModels;
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Cloud.WebModels
{
    public class HostModel : IWebParam
    {
        public HostModel()
        {
        }

        /// <summary>
        /// ID is nullable, unlike the other integer members, so a host can exist without one.
        /// </summary>
        [DataMember(Name = "id")]
        public int? ID { get; set; }

        public string Description { get; set; }

        public string Hostname { get; set; }

        public int ProtocolVersion { get; set; }

        public bool IsRemoteProxy { get; set; }
    }
}
