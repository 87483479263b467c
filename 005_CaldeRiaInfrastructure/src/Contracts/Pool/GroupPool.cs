using CaldeRia.Infrastructure.Components;
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Entities;
using CaldeRia.Infrastructure.Intelligence;
using ProtoBuf;
using GARVARO.Infrastructure.Collection;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using LC = CaldeRia.Localization.Dictionary;


namespace CaldeRia.Infrastructure.Contracts.Pool
{
    /// <summary>
    /// Represents a grouping of pools with different priorities and quotas.
    /// </summary>
    [DataContract, ProtoContract]
    public class GroupPool : PoolBase, IConfigurable<GroupPool>, ICollectionItem<GroupPool, Components.ICollectionsProvider>, IGroupPool
    {
        /// <summary>
        /// Defaults to true in InitClass, so a new group uses failover mode unless it is changed.
        /// </summary>
        bool failoverOnly;


        /// <summary>
        /// Each entry points to a SinglePool by ID only. The pools are resolved through
        /// CollectionsProvider when they are needed.
        /// </summary>
        List<PoolMapping> poolMapList;

        /// <summary>
        /// AlgorithmFilter and ProfitEngineType have no DataMember or ProtoMember attributes, so
        /// they are not part of the serialized contract. CopyClone copies them.
        /// </summary>
        string algorithmFilter;
        string profitEngineType;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of <see cref="GroupPool"/> class.
        /// </summary>
        public GroupPool()
        {
            // Type is forced to Group here, so a deserialized or new instance always reports
            // itself as a group before any data is loaded.
            InitClass();
        }

        /// <summary>
        /// Initializes a new instance of <see cref="GroupPool"/> class cloned from another instance.
        /// </summary>
        /// <param name="copy">Source instance.</param>
        public GroupPool(GroupPool copy) : base(copy)
        {
            // InitClass must run before CopyClone, because CopyClone clears and refills
            // PoolMapList and needs it to exist.
            InitClass();
            CopyClone(copy, this);
        }

        void InitClass()
        {
            // Each new instance gets its own empty runtime ID map. The map is not copied from the
            // source.
            PoolRuntimeIds = new ConcurrentDictionary<int, int>();

            FailoverOnly = true;
            Type = PoolType.Group;

            PoolMapList = new List<PoolMapping>();
        }


        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating if the pools from this group should be used in failover mode only.
        /// If <c>true</c>, the rotational pools defined in the group will be used only if the primary pool becomes unavailable.
        /// If <c>false</c> pools will be rotated at the configured times.
        /// </summary>
        [DataMember, ProtoMember(1)]
        public bool FailoverOnly { get => failoverOnly; set => failoverOnly = value; }        

        /// <summary>
        /// Pools in the group with priority and quota mapping.
        /// </summary>
        [DataMember, ProtoMember(2)]
        public List<PoolMapping> PoolMapList { get => poolMapList; set => poolMapList = value; }

        /// <summary>
        /// Gets or sets algorithm filter value - set when the group is created by profit switching engine.
        /// </summary>
        public string AlgorithmFilter { get => algorithmFilter; set => algorithmFilter = value; }

        /// <summary>
        /// Gets or sets engine type handling this group - set when the group is created by profit switching engine.
        /// </summary>
        public string ProfitEngineType { get => profitEngineType; set => profitEngineType = value; }

        #endregion

        #region Overrides

        /// <summary>
        /// Clones all configurable properties of source instance.
        /// </summary>
        /// <param name="clone">Source instance, for cloning values from.</param>
        /// <remarks>
        /// It's PoolBase's responsibility to clone its proerties.
        /// </remarks>
        public void CopyFromClone(GroupPool clone)
        {
            // The base runs first, so the ID, Type and Description come from the clone, then the
            // group-specific fields are copied.
            base.CopyFromClone(clone);

            CopyClone(clone, this);
        }

        /// <summary>
        /// Creates a new copy of this instance.
        /// </summary>
        /// <returns></returns>
        public GroupPool Clone()
        {
            return new GroupPool(this);
        }

        void CopyClone(GroupPool a, GroupPool b)
        {
            b.FailoverOnly = a.FailoverOnly;
            
            b.AlgorithmFilter = a.AlgorithmFilter;

            // The list is cleared before copying, so the mappings are replaced, not appended, when
            // copying into an existing instance.
            b.PoolMapList.Clear();
            a.PoolMapList.ForEach((v) =>
            {
                // Each mapping is cloned so that editing the copy does not change the source
                // group's mappings.
                b.PoolMapList.Add(v.Clone());
            });

            b.ProfitEngineType = a.ProfitEngineType;
        }

        /// <summary>
        /// Gets description of the pool.
        /// </summary>
        /// <param name="includeCoinInfo">Value indicating whether coin information should also be included.</param>
        /// <param name="includeWorkerInfo">Value indicating whether worker information should also be included.</param>
        /// <param name="includeLessCoinInfo">Include less coin information.</param>
        /// <returns>Description of the group.</returns>
        /// <remarks>
        /// Description is currently not returning information about pool mappings in the GroupPool class.
        /// </remarks>
        public override string GetDescription(bool includeCoinInfo, bool includeWorkerInfo, bool includeLessCoinInfo = false)
        {            
            // Always returns only the description. The flags are ignored, and the mapped pools are
            // not listed.
            return Description;
        }


        /// <summary>
        /// Gets list of all pools that are part of the GroupPool.
        /// </summary>
        /// <returns></returns>
        public override List<SinglePool> GetAll()
        {
            // Results keep PoolMapList order, not priority order. Mappings whose pool ID is not
            // found are left out silently.
            List<SinglePool> ret = new List<SinglePool>();

            PoolMapList.ForEach((poolMap) =>
            {                
                // Throws if CollectionsProvider is null, because unlike GetAlgorithm this method
                // does not check for it.
                var pool = CollectionsProvider.SinglePoolList.Find((a) => a.ID == poolMap.PoolId);
                if(pool != null)
                {
                    ret.Add(pool);
                }

            });

            return ret;
        }

        /// <summary>
        /// Gets the first pool that is part of the GroupPool.
        /// </summary>
        /// <returns>First pool, or null if the group has no pools.</returns>
        public SinglePool GetFirstOrNull()
        {
            var pools = GetAll();

            // The first pool here follows mapping order. For the pool with the highest priority,
            // use GetAsSinglePool.
            return pools.Count > 0 ? pools[0] : null;


        }


        /// <summary>
        /// Gets algorithm currently active on the group.
        /// </summary>
        /// <returns>Algorithm of a pool in the group with a known algorithm, or "-" if unknown.</returns>
        public override string GetAlgorithm()
        {
            // "-" is the marker for an unknown algorithm. It is returned when no mapped pool has a
            // known coin algorithm or when there is no provider.
            string algorithm = "-";

            if (CollectionsProvider != null)
            {
                PoolMapList.ForEach((poolMap) =>
                {
                    var pool = CollectionsProvider.SinglePoolList.Find((a) => a.ID == poolMap.PoolId);
                    if (pool != null)
                    {

                        // Pools with no coin or with an unknown "-" algorithm are skipped, so they
                        // never overwrite a known algorithm.
                        if (algorithm == "-" && pool.Coin != null && pool.Coin.Algorithm != "-")
                        {
                            algorithm = pool.Coin.Algorithm;
                            return;
                        }
                    }

                });
            }

            return algorithm;
        }

        /// <summary>
        /// Sorts pool mappings by priority.
        /// </summary>
        /// <returns>List of pool mappings sorted by priority.</returns>
        public List<PoolMapping> GetSortedPoolMappings()
        {
            // Sorts a copy, so PoolMapList itself keeps its order. List.Sort is not stable, so
            // mappings with equal priority may come out in any order.
            var ret = new List<PoolMapping>(PoolMapList);

            ret.Sort((a, b) => a.Priority.CompareTo(b.Priority));

            return ret;
        }




        #endregion

    }



}
