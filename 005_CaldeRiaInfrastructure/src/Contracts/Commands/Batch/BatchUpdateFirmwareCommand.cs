/*
 * Describes a batch firmware-update command with credentials and hardware, a file name with raw
 * file bytes, and three URL and size pairs for SD upgrade, NAND install and NAND upgrade. It can
 * be handled as ICommandCredentials. CloneFrom builds a fresh instance, runs the inherited Copy,
 * then copies all eleven members.
 */
using System.Runtime.Serialization;
using CaldeRia.Infrastructure.Contracts.Settings;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Contracts.Commands.Batch
{
    [DataContract]
    [ProtoContract]
    public class BatchUpdateFirmwareCommand : BatchMinerCommand, ICommandCredentials
    {
        [DataMember]
        [ProtoMember(1)]
        public string Username { get; set; }

        [DataMember]
        [ProtoMember(2)]
        public string Password { get; set; }

        [DataMember]
        [ProtoMember(3)]
        public AntminerHardware Hardware { get; set; }

        [DataMember]
        [ProtoMember(4)]
        public string Filename { get; set; }

        /// <summary>
        /// A byte array is a reference type, so CloneFrom gives the clone this same array. Writing
        /// into the bytes of one command is seen by the other.
        /// </summary>
        [DataMember]
        [ProtoMember(5)]
        public byte[] FileData { get; set; }

        [DataMember]
        [ProtoMember(6)]
        public string SdUpgradeUrl { get; set; }

        /// <summary>
        /// The sizes are int, so each one tops out at int.MaxValue, which is 2,147,483,647.
        /// </summary>
        [DataMember]
        [ProtoMember(7)]
        public int SdUpgradeSize { get; set; }

        [DataMember]
        [ProtoMember(8)]
        public string NandInstallUrl { get; set; }

        [DataMember]
        [ProtoMember(9)]
        public int NandInstallSize { get; set; }

        [DataMember]
        [ProtoMember(10)]
        public string NandUpgradeUrl { get; set; }

        [DataMember]
        [ProtoMember(11)]
        public int NandUpgradeSize { get; set; }

        public BatchUpdateFirmwareCommand()
        {
            BatchMinerCommandType = BatchMinerCommandType.UpdateFirmware;
        }

        public override BatchMinerCommand CloneFrom()
        {
            BatchUpdateFirmwareCommand command = new BatchUpdateFirmwareCommand();
            Copy(this, command);
            CopyFields(this, command);
            return command;
        }

        /// <summary>
        /// Every member is copied by plain assignment. Only FileData refers to mutable data, and
        /// that array stays shared.
        /// </summary>
        private void CopyFields(BatchUpdateFirmwareCommand from, BatchUpdateFirmwareCommand to)
        {
            to.Username = from.Username;
            to.Password = from.Password;
            to.Hardware = from.Hardware;
            to.Filename = from.Filename;
            to.FileData = from.FileData;
            to.SdUpgradeUrl = from.SdUpgradeUrl;
            to.SdUpgradeSize = from.SdUpgradeSize;
            to.NandInstallUrl = from.NandInstallUrl;
            to.NandInstallSize = from.NandInstallSize;
            to.NandUpgradeUrl = from.NandUpgradeUrl;
            to.NandUpgradeSize = from.NandUpgradeSize;
        }
    }
}
