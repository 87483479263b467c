/*
 * Protobuf contracts for saved display order: SortOrderDto holds two lists of SortOrderItem, one
 * for groups and one for miners.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace CaldeRia.Infrastructure.Dtos.ClientServices
{
    [ProtoContract]
    public class SortOrderDto
    {
        #region Constructor

        public SortOrderDto()
        {

        }

        #endregion

        #region Public properties

        [ProtoMember(1)]
        public List<SortOrderItem> GroupOrder { get; set; }

        [ProtoMember(2)]
        public List<SortOrderItem> MinerOrder { get; set; }

        #endregion
    }

    /// <summary>
    /// One ordering entry holding an item id, the id of its group, and its position.
    /// </summary>
    [ProtoContract]
    public class SortOrderItem
    {
        #region Constructor

        public SortOrderItem()
        {

        }

        /// <summary>
        /// The arguments map in order to ID, GroupId and Order, and all three are ints, so swapped
        /// arguments still compile.
        /// </summary>
        public SortOrderItem(int id, int groupId, int order)
        {
            ID = id;
            GroupId = groupId;
            Order = order;
        }

        #endregion

        #region Public properties

        [ProtoMember(1)]
        public int ID { get; set; }

        [ProtoMember(2)]
        public int GroupId { get; set; }

        /// <summary>
        /// Order is a plain int, and nothing here keeps it unique or gap-free within a group.
        /// </summary>
        [ProtoMember(3)]
        public int Order { get; set; }

        #endregion        
    }
}
