using CaldeRia.Infrastructure.Components;
using CaldeRia.Infrastructure.Components.Currency;
using CaldeRia.Infrastructure.Intelligence;
using ProtoBuf;
using Newtonsoft.Json;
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
    /// Base properties of a pool type.
    /// </summary>
    [DataContract, ProtoContract]
    [ProtoInclude(503, typeof(SinglePool))]
    [ProtoInclude(504, typeof(GroupPool))]
    public abstract class PoolBase : Configurable<PoolBase>, IDescription
    {
        #region fields

        /// <summary>
        /// ProtoInclude tags 503 and 504 pick the subtype on the wire. They must not clash with the
        /// base ProtoMember numbers 1 to 4.
        /// </summary>
        PoolType type;
        string description;
        CoinBase coin;
        ConcurrentDictionary<int, int> poolRuntimeIds;
        bool isPredefined;

        /// <summary>
        /// Shared by every pool and never evicted, so it grows by one entry for each distinct
        /// non-empty URL normalised.
        /// </summary>
        static ConcurrentDictionary<string, string> urlCache = new ConcurrentDictionary<string, string>();


        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of <see cref="PoolBase"/> class.
        /// </summary>
        public PoolBase()
        {
            InitClass();
        }

        /// <summary>
        /// Initializes a new instance of <see cref="PoolBase"/> class, copying properties from the source.
        /// </summary>
        /// <param name="copy">Source instance to copy.</param>
        public PoolBase(PoolBase copy)
        {
            InitClass();
            CopyClone(copy, this);
        }        

        void InitClass()
        {
            // Coin defaults to CoinBase.None, not null, so a new pool always has a coin object.
            Coin = CoinBase.None;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets pool type.
        /// </summary>
        [DataMember, ProtoMember(1)]
        public PoolType Type { get => type; set => type = value; }

        /// <summary>
        /// Gets or sets pool description.
        /// </summary>
        [DataMember, ProtoMember(2)]
        public String Description { get => description; set => description = value; }

        /// <summary>
        /// Gets or sets pool coin.
        /// </summary>
        [DataMember, ProtoMember(3)]
        [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
        public CoinRef CoinRef
        {
            // Coin is wrapped on every read, so each get returns a new CoinRef.
            get => new CoinRef(Coin);
            set
            {
                // A null CoinRef is ignored, so the current Coin stays in place and is not
                // cleared.
                if(value != null)
                {
                    Coin = value.ToCoin();
                }
            }
        }

        /// <summary>
        /// Gets or sets pool coin object
        /// </summary>
        [XmlIgnore]
        public CoinBase Coin { get => coin; set => coin = value; }

        /// <summary>
        /// Gets or sets runtime IDs of <see cref="SinglePool"/> collections that this pool is part of.
        /// </summary>
        [XmlIgnore]
        public ConcurrentDictionary<int, int> PoolRuntimeIds { get => poolRuntimeIds; set => poolRuntimeIds = value; }

        /// <summary>
        /// Gets or sets a value indicating whether this pool is predefined (added by CaldeRia) - deleting predefined pools will result in the pool being restored.
        /// </summary>
        [DataMember, ProtoMember(4)]
        public bool IsPredefined { get => isPredefined; set => isPredefined = value; }

        #endregion

        #region Overrides

        /// <summary>
        /// Gets list of all pools that are part of this pool.
        /// </summary>
        /// <returns></returns>
        public abstract List<SinglePool> GetAll();

        /// <summary>
        /// Gets description of the pool.
        /// </summary>
        /// <param name="includeCoinInfo">Value indicating whether coin information should also be included.</param>
        /// <param name="includeWorkerInfo">Value indicating whether worker information should also be included.</param>
        /// <param name="includeLessCoinInfo">Include less coin information.</param>
        /// <returns></returns>
        public abstract string GetDescription(bool includeCoinInfo, bool includeWorkerInfo = true, bool includeLessCoinInfo = false);

        /// <summary>
        /// Copies clone properties from the source value to the current instance.
        /// </summary>
        /// <param name="clone">Source instance</param>
        /// <remarks>
        /// The method should be also called when inheriting classes override their base method.
        /// </remarks>
        public override void CopyFromClone(PoolBase clone)
        {
            CopyClone(clone, this);
        }

        void CopyClone(PoolBase a, PoolBase b)
        {
            // Only Type, ID, Description, Coin and IsPredefined are copied. PoolRuntimeIds is left
            // as it is.
            b.Type = a.Type;

            b.ID = a.ID;
            b.Description = a.Description;
            // Coin is assigned by reference, so the source and the copy share one coin object.
            b.Coin = a.Coin;

           
            
            b.IsPredefined = a.IsPredefined;

        }

        /// <summary>
        /// Gets description with default settings.
        /// </summary>
        /// <returns></returns>
        public override string GetDescription()
        {
            return GetDescription(true, true);
        }





        #endregion

        #region Methods

        /// <summary>
        /// Gets list of pools sorted by priorities.
        /// </summary>
        /// <returns>List of pools sorted by priorities.</returns>
        /// <remarks>
        /// For single pools the result will be the pool itself, for group pool the list of pools in mapping sorted by priorities.
        /// </remarks>
        public List<SinglePool> GetAllPoolsByPriority()
        {
            List<SinglePool> ret = new List<SinglePool>();

            // A single pool resolves to itself. A group resolves to its mapped pools, with missing
            // IDs left out.
            if (this is SinglePool)
            {
                ret.Add(this as SinglePool);
            }
            else if (this is GroupPool)
            {
                (this as GroupPool).PoolMapList.OrderBy((v) => v.Priority).ThenBy((v) => v.PoolId).ToList().ForEach((pool) =>
                {
                    // Throws if CollectionsProvider is null for a group.
                    var p = CollectionsProvider.SinglePoolList.Find((a) => a.ID == pool.PoolId);
                    if (p != null)
                    {
                        ret.Add(p);
                    }

                }); 
            }

            return ret;
        }

        /// <summary>
        /// Gets SinglePool object after resolving GroupPool instance.
        /// </summary>
        /// <returns></returns>
        public SinglePool GetAsSinglePool()
        {
            var pools = GetAllPoolsByPriority();

            // Returns null when a group has no resolvable pools, and returns the pool itself for a
            // single pool.
            return pools.Count > 0 ? pools[0] : null;

        }


        /// <summary>
        /// Gets currently active algorithm.
        /// </summary>
        /// <returns>Algorithm name or "-" if unknown.</returns>
        public virtual string GetAlgorithm()
        {
            if(Coin == null)
            {
                return "-";
            }

            return Coin.Algorithm;
        }

        /// <summary>
        /// Gets normalized URL - with protocol stripped and sharp tag along with all subsequent characters deleted.
        /// </summary>               
        /// <param name="url">URL to normalize.</param>
        /// <returns>String with normalized URL.</returns>
        public static string GetNormalizedUrl(string url)
        {
            string url_stripped;

            // Null or empty input is returned unchanged and is not cached.
            if (!string.IsNullOrEmpty(url))
            {
                if(urlCache.TryGetValue(url, out url_stripped))
                {
                    return url_stripped;
                }

                url_stripped = UrlStripProtocol(url);

                // TryAdd can fail if another thread added the same key first. Both compute the
                // same value, so the result is the same.
                urlCache.TryAdd(url, url_stripped);                
            }
            else    
            {
                return url;
            }

            return url_stripped;
        }

        /// <summary>
        /// Determines whether the current URL equals another one (with stringcomparison and normalized)..
        /// </summary>
        /// <param name="url1">URL 1</param>
        /// <param name="url2">URL 2</param>
        /// <returns>True if normalized versions compare</returns>
        public static bool UrlEquals(string url1, string url2)
        {
            // Tries the cheap direct match first, ignoring case, and falls back to comparing the
            // normalised forms. A null url1 always gives false.
            return url1 != null && (url1.Equals(url2, StringComparison.OrdinalIgnoreCase) || GetNormalizedUrl(url1).Equals(GetNormalizedUrl(url2), StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Determines whether the normalized URL equals another one (with stringcomparison).
        /// </summary>
        /// <param name="url1">URL 1</param>
        /// <param name="url2normalized">URL 2</param>
        /// <returns></returns>
        public static bool UrlEqualsCompareNormalized(string url1, string url2normalized)
        {
            // The comparison is ordinal and case-sensitive, so url2normalized should already be in
            // the form GetNormalizedUrl returns.
            return url1 != null && GetNormalizedUrl(url1).Equals(url2normalized, StringComparison.Ordinal) ;
        }

        /// <summary>
        /// Strips protocol from URL format.
        /// </summary>
        /// <param name="url">String containing URL to handle.</param>
        /// <param name="stripSharp">Value indicating whether sharp tag along with all following text should also be stripped</param>
        /// <returns></returns>
        public static string UrlStripProtocol(string url, bool stripSharp = true)
        {
            int j;

            // Null is treated as an empty string, so this method never returns null.
            if (url == null)
            {
                url = string.Empty;
            }

            // The check uses "> 0", so a URL that begins with "//" at index 0 keeps its leading
            // slashes.
            if ((j = url.IndexOf("//", 0, StringComparison.Ordinal)) > 0)
            {
                url = url.Substring(j + 2);
            }

            // Truncate at # if needed
            if (stripSharp)
            {
                // "> 0" means a '#' at index 0 is not stripped. For example, "host:3333#x" becomes
                // "host:3333".
                if ((j = url.IndexOf("#", 0, StringComparison.Ordinal)) > 0)
                {
                    url = url.Substring(0, j);
                }
            }

            return url;
        }

        /// <summary>
        /// Gets protocol out of a string containing URL.
        /// </summary>
        /// <param name="url">String containing URL to handle.</param>
        /// <returns></returns>
        public static string GetUrlProtocol(string url)
        {
            if(string.IsNullOrEmpty(url))
                return string.Empty;

            int j = url.IndexOf("//", 0, StringComparison.Ordinal);
            if (j > 0)
            {
                return url.Substring(0, j);
            }

         
            return string.Empty;
        }

        #endregion
    }

    /// <summary>
    /// Represents pool to priority and quota mappings.
    /// </summary>
    [DataContract, ProtoContract]
    public class PoolMapping
    {

        #region Fields

        /// <summary>
        /// PoolId refers to a SinglePool ID. Priority orders failover, where a lower value sorts
        /// first. Quota is carried here without checks.
        /// </summary>
        int poolId;
        int priority;
        int quota;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes an instance of <see cref="PoolMapping"/> class.
        /// </summary>
        public PoolMapping()
        {

        }

        /// <summary>
        /// Initializes a new instance of <see cref="PoolMapping"/> class.
        /// </summary>
        /// <param name="poolId">Pool ID</param>
        /// <param name="priority">Pool priority</param>
        /// <param name="quota">Pool quota.</param>
        public PoolMapping(int poolId, int priority, int quota)
        {
            PoolId = poolId;
            Priority = priority;
            Quota = quota;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets pool ID.
        /// </summary>
        [DataMember, ProtoMember(1)]
        public int PoolId { get => poolId; set => poolId = value; }


        /// <summary>
        /// Gets or sets pool priority.
        /// </summary>
        [DataMember, ProtoMember(2)]
        public int Priority { get => priority; set => priority = value; }


        /// <summary>
        /// Gets or sets pool quota.
        /// </summary>
        [DataMember, ProtoMember(3)]
        public int Quota { get => quota; set => quota = value; }


        #endregion

        #region Methods

        /// <summary>
        /// Clones an instance of <see cref="PoolMapping"/> class.
        /// </summary>
        /// <returns></returns>
        public PoolMapping Clone()
        {
            // All fields are value types, so this constructor call gives a fully independent copy.
            return new PoolMapping(PoolId, Priority, Quota);
        }

        #endregion

    }

}
