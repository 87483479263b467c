/*
 * An abstract base for batch commands aimed at groups of miners. It can be serialized through
 * DataContract, protobuf-net and Newtonsoft.Json. It holds the fields every batch command shares:
 * the command type, a request id, two target lists and two wait values. Subtypes are registered on
 * the base so that deserializing through BatchMinerCommand restores the concrete type. Copy lets a
 * subtype carry the shared state over into another instance.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using CaldeRia.Infrastructure.Components;
using CaldeRia.Infrastructure.Contracts.Commands.Batch;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Contracts.Commands {
    // Every subtype appears twice, once as a KnownType for DataContract and once as a ProtoInclude
    // for protobuf-net. A new subtype needs both entries, or deserialization through this base
    // type cannot resolve it under that serializer.
    [DataContract]
    [KnownType(typeof (BatchApiAccessCommand))]
    [KnownType(typeof (BatchDefaultPoolsCommand))]
    [KnownType(typeof (BatchSetPropertiesCommand))]
    [KnownType(typeof (BatchSshCommand))]
    [KnownType(typeof (BatchRebootWebCommand))]
    [KnownType(typeof(BatchAntminerDiagnosticsCommand))]
    [KnownType(typeof(BatchUpdateFirmwareCommand))]
    [KnownType(typeof(BatchChangeWebPasswordCommand))]
    [KnownType(typeof(BatchAntminerCustomWebCommand))]
    [KnownType(typeof (BatchAntminerCustomConfigCommand))]
    [KnownType(typeof (BatchCgminerConfigCommand))]
    [KnownType(typeof (BatchAmfBackupCommand))]
    [KnownType(typeof (BatchAmfRestoreCommand))]
    [KnownType(typeof (BatchAmfPropertyCommand))]
    [KnownType(typeof (BatchAsicTuningCommand))]
    [KnownType(typeof (BatchAntminerTuningCommand))]
    [KnownType(typeof (BatchAntminerKernelLogCommand))]
    [KnownType(typeof (BatchAntminerNetworkCommand))]
    [KnownType(typeof (BatchSshRequestFile))]
    [KnownType(typeof (BatchClassicMinerCommand))]
    [KnownType(typeof (BatchClassicPoolCommand))]
    [KnownType(typeof (BatchProfitSwitchCommand))]
    [KnownType(typeof (BatchWhatsminerConfigureCommand))]
    [ProtoContract]
    [ProtoInclude(701, typeof(BatchApiAccessCommand))]
    [ProtoInclude(702, typeof(BatchDefaultPoolsCommand))]
    [ProtoInclude(703, typeof(BatchSetPropertiesCommand))]
    [ProtoInclude(704, typeof(BatchSshCommand))]
    [ProtoInclude(705, typeof(BatchRebootWebCommand))]
    [ProtoInclude(706, typeof(BatchAntminerDiagnosticsCommand))]
    [ProtoInclude(707, typeof(BatchUpdateFirmwareCommand))]
    [ProtoInclude(708, typeof(BatchChangeWebPasswordCommand))]
    [ProtoInclude(709, typeof(BatchAntminerCustomWebCommand))]
    [ProtoInclude(710, typeof(BatchAntminerCustomConfigCommand))]
    [ProtoInclude(711, typeof(BatchCgminerConfigCommand))]
    [ProtoInclude(712, typeof(BatchAmfBackupCommand))]
    [ProtoInclude(713, typeof(BatchAmfRestoreCommand))]
    [ProtoInclude(714, typeof(BatchAmfPropertyCommand))]
    [ProtoInclude(715, typeof(BatchAsicTuningCommand))]
    [ProtoInclude(716, typeof(BatchAntminerTuningCommand))]
    [ProtoInclude(717, typeof(BatchAntminerKernelLogCommand))]
    [ProtoInclude(718, typeof(BatchAntminerNetworkCommand))]
    [ProtoInclude(719, typeof(BatchSshRequestFile))]
    [ProtoInclude(720, typeof(BatchClassicMinerCommand))]
    [ProtoInclude(721, typeof(BatchClassicPoolCommand))]
    [ProtoInclude(722, typeof(BatchProfitSwitchCommand))]
    [ProtoInclude(723, typeof(BatchWhatsminerConfigureCommand))]
    public abstract class BatchMinerCommand : CommandBase {
        // ProtoMember numbers 1 to 6 are the wire tags for the shared fields. They must stay apart
        // from the ProtoInclude tags 701 to 723, and none may be renumbered once data exists.
        [DataMember]
        [ProtoMember(1)]
        [Newtonsoft.Json.JsonProperty("commandType")]
        public BatchMinerCommandType BatchMinerCommandType { get; set; }

        // Copied as a plain reference by Copy; strings are immutable, so sharing it between source
        // and target is harmless.
        [DataMember]
        [ProtoMember(2)]
        public string RequestId { get; set; }

        // Unlike the scalar fields, Copy gives a target with no list a new one rather than sharing
        // the source's.
        [DataMember]
        [ProtoMember(3)]
        public List<int> MinerList { get; set; }

        [DataMember]
        [ProtoMember(4)]
        public List<string> HostnameList { get; set; }

        [DataMember]
        [ProtoMember(5)]
        public int WaitTimePerMiner { get; set; }

        [DataMember]
        [ProtoMember(6)]
        public int WaitTimePerBatch { get; set; }

        // The base implementation returns null, so a caller gets a copy only from a subtype that
        // overrides this.
        public virtual BatchMinerCommand CloneFrom() {
            return null;
        }

        // Copies only the fields declared here, so a subtype must copy its own fields separately.
        protected void Copy(BatchMinerCommand from, BatchMinerCommand to) {
            to.BatchMinerCommandType = from.BatchMinerCommandType;
            to.RequestId = from.RequestId;
            // A list is allocated only when the target has none and the source has one. For
            // example, a source MinerList of [3, 5] with a null target list gets a new list before
            // the helper fills it. A null source list leaves the target's list as it was.
            if (to.MinerList == null && from.MinerList != null) to.MinerList = new List<int>();
            if (to.HostnameList == null && from.HostnameList != null) to.HostnameList = new List<string>();
            // Uses separate helpers for the int list and the string list.
            CloneHelper.CopyFromPrimitiveList(from.MinerList, to.MinerList);
            CloneHelper.CopyFromBasicList(from.HostnameList, to.HostnameList);
            // The wait values are ints and are copied by value.
            to.WaitTimePerMiner = from.WaitTimePerMiner;
            to.WaitTimePerBatch = from.WaitTimePerBatch;
        }
    }
}
