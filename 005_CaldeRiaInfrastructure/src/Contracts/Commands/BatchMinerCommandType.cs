/*
 * Identifies a batch miner command by a long value from 0 to 23. Each primary member is marked
 * EnumMember, so its name is the data-contract form. The aliases below share those numbers without
 * adding names to the contract.
 */
using System.Runtime.Serialization;

namespace CaldeRia.Infrastructure.Contracts.Commands
{
    [DataContract]
    [ProtoBuf.ProtoContract(ImplicitFields = ProtoBuf.ImplicitFields.AllFields)]
    public enum BatchMinerCommandType : long
    {
        [EnumMember]
        Ssh = 0,
        [EnumMember]
        DefaultPools = 1,
        [EnumMember]
        ApiAccess = 2,
        [EnumMember]
        SetProperties = 3,
        [EnumMember]
        Diagnostics = 4,
        [EnumMember]
        UpdateFirmware = 5,
        [EnumMember]
        RebootWeb = 6,
        [EnumMember]
        ChangeWebPassword = 7,
        [EnumMember]
        CustomWebCommand = 8,
        [EnumMember]
        CgminerConfig = 9,
        [EnumMember]
        AmfBackup = 10,
        [EnumMember]
        AmfRestore = 11,
        [EnumMember]
        AmfProperty = 12,
        [EnumMember]
        AntminerKernelLog = 13,
        [EnumMember]
        InnosiliconTuning = 14,
        [EnumMember]
        AntminerTuning = 15,
        [EnumMember]
        CustomConfigCommand = 16,
        [EnumMember]
        AntminerNetwork = 17,
        [EnumMember]
        SshRequestFile = 18,
        [EnumMember]
        ClassicPoolCommand = 19,
        [EnumMember]
        ClassicMinerCommand = 20,
        [EnumMember]
        WhatsminerConfigure = 21,
        [EnumMember]
        ProfitSwitch = 22,
        [EnumMember]
        AsicTuning = 23,
        /// <summary>
        /// AntminerRestore equals AntminerTuning (15), and AntminerChipTuning equals AsicTuning
        /// (23). A switch therefore cannot hold separate cases for them, because the compiler
        /// rejects duplicate case labels.
        /// </summary>
        AntminerDiagnostics = Diagnostics,
        AntminerCustomWeb = CustomWebCommand,
        AntminerChipTuning = AsicTuning,
        AntminerRestore = AntminerTuning,
        CustomConfig = CustomConfigCommand,
        AmcPool = ClassicPoolCommand,
        AmcMiner = ClassicMinerCommand,
    }
}
