/*
 * Root of the message hierarchy. Each message carries a MessageType discriminator and a
 * ConnectionId, and the attributes register every subtype for both serializers.
 */
using System.Runtime.Serialization;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Contracts.Messages
{
    /// <summary>
    /// KnownType lets DataContractSerializer resolve the subclasses. Each ProtoInclude number
    /// becomes the field tag under which protobuf-net nests that subtype. A new message type needs
    /// both entries and a tag not used elsewhere on this class, and existing tags must not change.
    /// </summary>
    [DataContract]
    [KnownType(typeof(BenchmarkMessage))]
    [KnownType(typeof(DiagnosticsMessage))]
    [KnownType(typeof(GpuDiagnosticsMessage))]
    [KnownType(typeof(MinerHelpMessage))]
    [KnownType(typeof(ApiReportMessage))]
    [KnownType(typeof(ExecuteApiResponseMessage))]
    [ProtoContract]
    [ProtoInclude(610, typeof(BenchmarkMessage))]
    [ProtoInclude(611, typeof(DiagnosticsMessage))]
    [ProtoInclude(612, typeof(GpuDiagnosticsMessage))]
    [ProtoInclude(613, typeof(MinerHelpMessage))]
    [ProtoInclude(614, typeof(ApiReportMessage))]
    [ProtoInclude(615, typeof(ExecuteApiResponseMessage))]
    public class MessageBase
    {
        private MessageType messageType;
        [DataMember]
        [ProtoMember(1)]
        public MessageType MessageType
        {
            get
            {
                return messageType;
            }
            set
            {
                messageType = value;
            }
        }

        private int connectionId;
        [DataMember]
        [ProtoMember(2)]
        public int ConnectionId
        {
            get
            {
                return connectionId;
            }
            set
            {
                connectionId = value;
            }
        }
    }
}
