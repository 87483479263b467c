using System;
using System.Runtime.Serialization;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Contracts.Miner
{
    /// <summary>
    /// Mining software a managed miner runs: engine type, algorithm(s) and where the executable
    /// comes from.
    /// </summary>
    [Serializable]
    [DataContract]
    [ProtoContract]
    public class MinerEngineSettings
    {
        public MinerEngineSettings()
        {
            AutoDownload = true;
        }

        [DataMember]
        [ProtoMember(1)]
        public string Type { get; set; }

        [DataMember]
        [ProtoMember(2)]
        public string Algorithm { get; set; }

        [DataMember]
        [ProtoMember(3)]
        public string DualAlgorithm { get; set; }

        [DataMember]
        [ProtoMember(4)]
        public bool AutoDownload { get; set; }

        [DataMember]
        [ProtoMember(5)]
        public string EnginePath { get; set; }

        [DataMember]
        [ProtoMember(6)]
        public bool UseCustomExecutable { get; set; }

        [DataMember]
        [ProtoMember(7)]
        public string CustomExecutable { get; set; }

        public MinerEngineSettings Clone()
        {
            return (MinerEngineSettings)MemberwiseClone();
        }

        public string AsString()
        {
            return "Type=" + Type + ", Algorithm=" + Algorithm + ", DualAlgorithm=" + DualAlgorithm + ", AutoDownload=" + AutoDownload
                + ", EnginePath=" + EnginePath + ", UseCustomExecutable=" + UseCustomExecutable + ", CustomExecutable=" + CustomExecutable;
        }
    }
}
