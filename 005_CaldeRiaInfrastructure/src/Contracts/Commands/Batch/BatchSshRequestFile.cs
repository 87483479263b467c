/*
 * Describes a batch command, tagged with the SshRequestFile kind, that names one file. Cloning
 * runs the inherited Copy and then copies Filename.
 */
using System.Runtime.Serialization;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Contracts.Commands.Batch
{
    [DataContract]
    [ProtoContract]
    public class BatchSshRequestFile : BatchMinerCommand
    {
        [DataMember]
        [ProtoMember(1)]
        public string Filename { get; set; }

        /// <summary>
        /// The constructor sets the kind tag, so the new instance in CloneFrom already has it
        /// before Copy runs.
        /// </summary>
        public BatchSshRequestFile()
        {
            BatchMinerCommandType = BatchMinerCommandType.SshRequestFile;
        }

        public override BatchMinerCommand CloneFrom()
        {
            BatchSshRequestFile command = new BatchSshRequestFile();
            Copy(this, command);
            CopyFields(this, command);
            return command;
        }

        private void CopyFields(BatchSshRequestFile from, BatchSshRequestFile to)
        {
            to.Filename = from.Filename;
        }
    }
}
