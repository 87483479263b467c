/*
 * Represents a batch command holding a login and a raw Request string, and can be serialized by
 * protobuf-net and DataContract. CloneFrom creates a new instance whose constructor sets the type,
 * applies the inherited Copy, then copies the three own fields.
 */
using System.Runtime.Serialization;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Contracts.Commands.Batch
{
    [ProtoContract]
    [DataContract]
    public class BatchAntminerCustomWebCommand : BatchMinerCommand
    {
        public BatchAntminerCustomWebCommand()
        {
            BatchMinerCommandType = BatchMinerCommandType.CustomWebCommand;
        }
        
        [ProtoMember(1)]
        [DataMember]
        public string Username { get; set; }

        [ProtoMember(2)]
        [DataMember]
        public string Password { get; set; }

        /// <summary>
        /// Tags are scoped per class in protobuf-net, so reusing 1 to 3 here does not clash with
        /// sibling commands.
        /// </summary>
        [ProtoMember(3)]
        [DataMember]
        public string Request { get; set; }

        public override BatchMinerCommand CloneFrom()
        {
            var clone = new BatchAntminerCustomWebCommand();
            Copy(this, clone);
            CopyFromBasic(this, clone);
            return clone;
        }

        private void CopyFromBasic(BatchAntminerCustomWebCommand from, BatchAntminerCustomWebCommand to)
        {
            to.Username = from.Username;
            to.Password = from.Password;
            // Strings are immutable, so copying the references gives the clone independent values.
            to.Request = from.Request;
        }
    }
}
