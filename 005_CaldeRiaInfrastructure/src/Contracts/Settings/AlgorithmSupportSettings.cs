using ProtoBuf;
using System.Runtime.Serialization;
using GARVARO.Infrastructure;

namespace CaldeRia.Infrastructure.Contracts.Settings
{
    #region Miner Plugins/Algorithm Mappings

    /// <summary>
    /// One algorithm entry for a mining engine; protobuf field numbers 1 to 3 are the stored
    /// identity, so renumbering breaks saved settings.
    /// </summary>
    [DataContract]
    [ProtoContract]
    public class AlgorithmSupportSettings
    {
        #region Constructors

        public AlgorithmSupportSettings()
        {

        }

        public AlgorithmSupportSettings(string algorithm,
            ThreeState enabledState, string minerArgument)
        {
            this.Algorithm = algorithm;
            this.EnabledState = enabledState;
            this.MinerArgument = minerArgument;
        }

        #endregion


        [DataMember, ProtoMember(1)]
        public string Algorithm { get; set; }

        [DataMember, ProtoMember(2)]
        public ThreeState EnabledState { get; set; }

        [DataMember, ProtoMember(3)]
        public string MinerArgument { get; set; }

        /// <summary>
        /// Field-by-field copy; the strings are immutable, so the copy shares no mutable state with
        /// this instance.
        /// </summary>
        public AlgorithmSupportSettings Clone()
        {
            AlgorithmSupportSettings plug = new AlgorithmSupportSettings()
            {
                Algorithm = this.Algorithm,
                EnabledState = EnabledState,
                MinerArgument = MinerArgument
            };

            return plug;
        }
    }

    #endregion
}
