/*
 * Describes a batch configuration command for a miner. It holds four settings, target frequency,
 * power percent, fast reboot and power work mode, and each one is paired with an Update flag.
 * CloneFrom creates a fresh instance, runs the inherited Copy and then copies all eight members.
 */
using System.Runtime.Serialization;
using CaldeRia.Infrastructure.Contracts.ASIC;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Contracts.Commands.Batch
{
    [DataContract]
    [ProtoContract]
    public class BatchWhatsminerConfigureCommand : BatchMinerCommand
    {
        /// <summary>
        /// Each Update flag is a separate member from the value that follows it. A value can
        /// therefore be present while its flag is false, and nothing in this class ties the two
        /// together.
        /// </summary>
        [DataMember]
        [ProtoMember(1)]
        public bool UpdateTargetFreq { get; set; }

        [DataMember]
        [ProtoMember(2)]
        public int TargetFreq { get; set; }

        [DataMember]
        [ProtoMember(3)]
        public bool UpdatePowerPercent { get; set; }

        [DataMember]
        [ProtoMember(4)]
        public int PowerPercent { get; set; }

        [DataMember]
        [ProtoMember(5)]
        public bool UpdateFastReboot { get; set; }

        [DataMember]
        [ProtoMember(6)]
        public bool FastReboot { get; set; }

        [DataMember]
        [ProtoMember(7)]
        public bool UpdatePowerMode { get; set; }

        [DataMember]
        [ProtoMember(8)]
        public AsicWorkMode PowerMode { get; set; }

        public BatchWhatsminerConfigureCommand()
        {
            BatchMinerCommandType = BatchMinerCommandType.WhatsminerConfigure;
        }

        public override BatchMinerCommand CloneFrom()
        {
            BatchWhatsminerConfigureCommand command = new BatchWhatsminerConfigureCommand();
            Copy(this, command);
            CopyFields(this, command);
            return command;
        }

        /// <summary>
        /// Flags and values are copied independently, so the clone keeps exactly the source's
        /// combination. For example, UpdateTargetFreq false with TargetFreq 600 stays false with
        /// 600.
        /// </summary>
        private void CopyFields(BatchWhatsminerConfigureCommand from, BatchWhatsminerConfigureCommand to)
        {
            to.UpdateTargetFreq = from.UpdateTargetFreq;
            to.TargetFreq = from.TargetFreq;
            to.UpdatePowerPercent = from.UpdatePowerPercent;
            to.PowerPercent = from.PowerPercent;
            to.UpdateFastReboot = from.UpdateFastReboot;
            to.FastReboot = from.FastReboot;
            to.UpdatePowerMode = from.UpdatePowerMode;
            to.PowerMode = from.PowerMode;
        }
    }
}
