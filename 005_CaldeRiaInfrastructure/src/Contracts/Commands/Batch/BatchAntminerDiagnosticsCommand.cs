/*
 * Represents a diagnostics batch command with a login and an API port, and can be serialized by
 * protobuf-net and DataContract. CloneFrom applies the inherited Copy to a new instance and then
 * copies Username, Password and ApiPort.
 */
using System.Runtime.Serialization;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Contracts.Commands.Batch
{
    [ProtoContract]
    [DataContract]
    public class BatchAntminerDiagnosticsCommand : BatchMinerCommand
    {
        public BatchAntminerDiagnosticsCommand()
        {
            BatchMinerCommandType = BatchMinerCommandType.Diagnostics;
        }

        [ProtoMember(1)]
        [DataMember]
        public string Username { get; set; }

        [ProtoMember(2)]
        [DataMember]
        public string Password { get; set; }

        /// <summary>
        /// ApiPort is a value type, so a port that is never set, or is missing from the data, comes
        /// through as 0.
        /// </summary>
        [ProtoMember(3)]
        [DataMember]
        public int ApiPort { get; set; }

        public override BatchMinerCommand CloneFrom()
        {
            var clone = new BatchAntminerDiagnosticsCommand();
            Copy(this, clone);
            CopyFromBasic(this, clone);
            return clone;
        }
        
        private void CopyFromBasic(BatchAntminerDiagnosticsCommand from, BatchAntminerDiagnosticsCommand to)
        {
            to.Username = from.Username;
            to.Password = from.Password;
            to.ApiPort = from.ApiPort;
        }
    }
}
