/*
 * Pairs an algorithm name with a miner config text and a flag saying whether that override config
 * is used, serialized by protobuf under tags 1 to 3.
 */
using ProtoBuf;
using System;

namespace CaldeRia.Infrastructure.Contracts.Settings
{
    [Serializable]
    [ProtoContract]
    public class MinerConfigFileSettings : ICloneable
    {
        public MinerConfigFileSettings() { }
        public MinerConfigFileSettings(string algorithm, bool useOverrideConfig, string config)
        {
            Algorithm = algorithm;
            UseOverrideConfig = useOverrideConfig;
            Config = config;
        }
        [ProtoMember(1)]
        public string Algorithm { get; set; }
        [ProtoMember(2)]
        public bool UseOverrideConfig { get; set; }
        [ProtoMember(3)]
        public string Config { get; set; }

        /// <summary>
        /// Returns object to satisfy ICloneable, so callers must cast the result; copying the three
        /// values is enough because strings are immutable.
        /// </summary>
        public object Clone()
        {
            return new MinerConfigFileSettings
            {
                Algorithm = Algorithm,
                UseOverrideConfig = UseOverrideConfig,
                Config = Config
            };
        }

    }
}
