/*
 * Protobuf contract that holds the IDs of a set of hosts or miners; other request DTOs use it to
 * name their targets.
 */
using System.Collections.Generic;
using System.Linq;
using CaldeRia.Infrastructure.Contracts.Hosts;
using CaldeRia.Infrastructure.Contracts.Miner;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Dtos.ClientServices
{
    [ProtoContract]
    public sealed class ListIdentityDto
    {
        #region Constructor

        public ListIdentityDto()
        {

        }

        /// <summary>
        /// A null sequence leaves Ids null, while an empty sequence gives an empty list.
        /// </summary>
        public ListIdentityDto(IEnumerable<IHost> hosts)        
        {
            if (hosts != null)
            {
                // The List constructor runs the projection at once, so the IDs keep the
                // enumeration order, and the list does not change if hosts changes later.
                Ids = new List<int>(hosts.Select(a => a.ID));
            }
        }

        public ListIdentityDto(IEnumerable<IMinerBase> miners)        {
            if (miners != null)
            {
                Ids = new List<int>(miners.Select(a => a.ID));
            }
        }

        #endregion

        #region Public properties

        /// <summary>
        /// protobuf-net writes nothing for a null or an empty list, so a receiver may get null in
        /// either case.
        /// </summary>
        [ProtoMember(1)]
        public List<int> Ids { get; set; }

        #endregion
    }
}
