/*
 * Represents a kernel log batch command that declares no properties of its own, with its type
 * fixed to AntminerKernelLog in the constructor.
 */
using System.Runtime.Serialization;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Contracts.Commands.Batch
{
    [ProtoContract]
    [DataContract]
    public class BatchAntminerKernelLogCommand : BatchMinerCommand
    {
        public BatchAntminerKernelLogCommand()
        {
            BatchMinerCommandType = BatchMinerCommandType.AntminerKernelLog;
        }

        public override BatchMinerCommand CloneFrom()
        {
            var clone = new BatchAntminerKernelLogCommand();
            // With no fields of its own, cloning needs only the inherited Copy.
            Copy(this, clone);
            return clone;
        }
    }
}
