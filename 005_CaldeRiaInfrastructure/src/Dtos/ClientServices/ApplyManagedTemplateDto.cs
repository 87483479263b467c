/*
 * Bundles a miner list with a ManagedMiner template into one protobuf-only request.
 */
namespace CaldeRia.Infrastructure.Dtos.ClientServices
{
    using CaldeRia.Infrastructure.Contracts.Miner;

    using ProtoBuf;

    [ProtoContract()]
    public sealed class ApplyManagedTemplateDto
    {
        private ListIdentityDto _minerList;
        private ManagedMiner _managedMiner;

        public ApplyManagedTemplateDto()
        {
        }

        [ProtoMember(1)]
        public ListIdentityDto MinerList
        {
            get { return _minerList; }
            set { _minerList = value; }
        }

        /// <summary>
        /// The property is named Template while its field is _managedMiner. Only tag 2 identifies
        /// it on the wire, so renaming either one changes nothing there.
        /// </summary>
        [ProtoMember(2)]
        public ManagedMiner Template
        {
            get { return _managedMiner; }
            set { _managedMiner = value; }
        }
    }
}
