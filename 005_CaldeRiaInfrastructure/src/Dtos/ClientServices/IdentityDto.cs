/*
 * Protobuf contract that carries one int Id, taken from a host or a miner, or set directly.
 */
using CaldeRia.Infrastructure.Contracts.Hosts;
using CaldeRia.Infrastructure.Contracts.Miner;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Dtos.ClientServices
{
    [ProtoContract]
    public sealed class IdentityDto
    {
        #region Constructor

        public IdentityDto()
        {

        }

        /// <summary>
        /// A null host leaves Id at 0, the same value the parameterless constructor gives.
        /// </summary>
        public IdentityDto(IHost host)
        {
            if (host != null)
            {
                Id = host.ID;
            }
        }

        /// <summary>
        /// A null miner also leaves Id at 0, so a caller cannot tell that case apart from a real id
        /// of 0.
        /// </summary>
        public IdentityDto(IMinerBase miner)
        {
            if (miner != null)
            {
                Id = miner.ID;
            }
        }

        #endregion

        #region Public properties

        [ProtoMember(1)]
        public int Id { get; set; }

        #endregion
    }
}
