/*
 * Bundles a miner list with an ExternalMiner template into one protobuf-only request.
 */
namespace CaldeRia.Infrastructure.Dtos.ClientServices
{
    using CaldeRia.Infrastructure.Contracts.Miner;

    using ProtoBuf;

    [ProtoContract]
    public sealed class ApplyExternalTemplateDto
    {
        private ListIdentityDto _minerList;
        private ExternalMiner _externalMiner;

        public ApplyExternalTemplateDto()
        {
        }

        [ProtoMember(1)]
        public ListIdentityDto MinerList
        {
            get { return _minerList; }
            set { _minerList = value; }
        }

        /// <summary>
        /// The property is named Template while its field is _externalMiner. protobuf-net matches
        /// it by tag 2, so the naming has no effect on the wire.
        /// </summary>
        [ProtoMember(2)]
        public ExternalMiner Template
        {
            get { return _externalMiner; }
            set { _externalMiner = value; }
        }
    }
}
