using System.Collections.Generic;

namespace CaldeRia.Infrastructure.Entities
{
    /// <summary>
    /// Old ID to new ID per collection, filled while items are added under new IDs (import) so
    /// that references between the collections can be moved to the new IDs.
    /// </summary>
    public class CollectionIdMappings
    {
        public Dictionary<int, int> AlgorithmList { get; } = new Dictionary<int, int>();
        public Dictionary<int, int> ClockingGroupList { get; } = new Dictionary<int, int>();
        public Dictionary<int, int> ClockingProfileList { get; } = new Dictionary<int, int>();
        public Dictionary<int, int> ExternalMinerList { get; } = new Dictionary<int, int>();
        public Dictionary<int, int> GroupPoolList { get; } = new Dictionary<int, int>();
        public Dictionary<int, int> HostList { get; } = new Dictionary<int, int>();
        public Dictionary<int, int> ProfitGroupList { get; } = new Dictionary<int, int>();
        public Dictionary<int, int> ProfitProfileList { get; } = new Dictionary<int, int>();
        public Dictionary<int, int> SinglePoolList { get; } = new Dictionary<int, int>();

        /// <summary>
        /// The new ID of an item that was remapped, else the ID unchanged.
        /// </summary>
        public int GetUpdatedId(Dictionary<int, int> mapping, int oldId)
        {
            return mapping != null && mapping.TryGetValue(oldId, out int newId) ? newId : oldId;
        }
    }
}
