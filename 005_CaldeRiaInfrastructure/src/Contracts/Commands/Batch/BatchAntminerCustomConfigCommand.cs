/*
 * Represents a batch command that carries a login, a properties string and a custom file for
 * Antminer configuration, and can be serialized by both protobuf-net and DataContract. CloneFrom
 * builds a fresh instance, runs the inherited Copy and then copies the four fields declared here.
 */
using System.Runtime.Serialization;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Contracts.Commands.Batch
{
    [ProtoContract]
    [DataContract]
    public class BatchAntminerCustomConfigCommand : BatchMinerCommand
    {
        /// <summary>
        /// The constructor fixes the command type, so every instance, including each clone, reports
        /// CustomConfigCommand.
        /// </summary>
        public BatchAntminerCustomConfigCommand()
        {
            BatchMinerCommandType = BatchMinerCommandType.CustomConfigCommand;
        }
        
        /// <summary>
        /// ProtoMember numbers 1 to 4 are the protobuf wire tags, so renumbering them stops data
        /// written earlier from reading back correctly.
        /// </summary>
        [ProtoMember(1)]
        [DataMember]
        public string Username { get; set; }

        [ProtoMember(2)]
        [DataMember]
        public string Password { get; set; }

        [ProtoMember(3)]
        [DataMember]
        public string Properties { get; set; }

        [ProtoMember(4)]
        [DataMember]
        public string CustomFile { get; set; }

        public override BatchMinerCommand CloneFrom()
        {
            var clone = new BatchAntminerCustomConfigCommand();
            Copy(this, clone);
            CopyFromBasic(this, clone);
            return clone;
        }

        private void CopyFromBasic(BatchAntminerCustomConfigCommand from, BatchAntminerCustomConfigCommand to)
        {
            to.Username = from.Username;
            to.Password = from.Password;
            to.Properties = from.Properties;
            to.CustomFile = from.CustomFile;
        }
    }
}
