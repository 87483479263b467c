/*
 * Serializable record of an item name with its old and new version strings, carried in
 * SoftwareDefinitionItemUpdate lists. The parameterless constructor lets serializers create
 * instances.
 */
using System.Runtime.Serialization;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Entities.Engines
{
    [DataContract, ProtoContract]
    public class SystemItemUpdate
    {
        [DataMember, ProtoMember(1)]
        public string Name { get; set; }
        [DataMember, ProtoMember(2)]
        public string OldVersion { get; set; }
        [DataMember, ProtoMember(3)]
        public string NewVersion { get; set; }

        public SystemItemUpdate() { }
        public SystemItemUpdate(string name, string oldVersion, string newVersion)
        {
            Name = name;
            OldVersion = oldVersion;
            NewVersion = newVersion;
        }
    }
}
