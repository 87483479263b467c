using CaldeRia.Infrastructure.Contracts.Miner;
using System.Collections.Generic;

namespace CaldeRia.Infrastructure.Contracts.Pool
{
    /// <summary>
    /// Encapsulates pool URL, effective worker, and password to use when connecting to the pool.
    /// </summary>
    public class EffectivePool
    {
        /// <summary>
        /// All three stay null when the miner or the pool passed to the constructor is null.
        /// </summary>
        string url;
        string worker;
        string password;


        /// <summary>
        /// Initializes a new instance of <see cref="EffectivePool"/> class.
        /// </summary>
        /// <param name="miner">Miner to use in resolving pool worker and password.</param>
        /// <param name="pool">Pool instance.</param>
        /// <param name="makeApiSafe">Value indicating whether to make values API safe (removing restricted characters).</param>
        public EffectivePool(MinerBase miner, SinglePool pool, bool makeApiSafe = false)
        {
            // If either argument is null, the instance is left with null Url, Worker and Password
            // rather than throwing.
            if(miner != null && pool != null)
            {
                Url = pool.Url;
                // The worker and the password are resolved per miner, so the same pool can give
                // different credentials for each miner.
                Worker = miner.GetEffectiveWorkerName(pool, false, true);
                Password = miner.GetEffectivePoolPasswordOrX(pool);

                // Sanitising runs after resolution so that it also covers values the miner
                // substituted. A null value becomes an empty string.
                if(makeApiSafe)
                {
                    Worker = BuildApiSafeString(Worker);
                    Password = BuildApiSafeString(Password);
                }
               
            }
        }

        /// <summary>
        /// Gets or sets effective pool URL.
        /// </summary>
        public string Url { get => url; set => url = value; }

        /// <summary>
        /// Gets or sets effective worker.
        /// </summary>
        public string Worker { get => worker; set => worker = value; }

        /// <summary>
        /// Gets or sets effective password.
        /// </summary>
        public string Password { get => password; set => password = value; }

        /// <summary>
        /// Removes every '&amp;' and '#' character. For example, "a&amp;b#c" becomes "abc". Null
        /// becomes the empty string.
        /// </summary>
        string BuildApiSafeString(string value)
        {
            if (value == null) return string.Empty;

            return value.Replace("&", string.Empty).Replace("#", string.Empty);
        }

        /// <summary>
        /// Converts a list of <see cref="SinglePool"/> instances to a list of <see cref="EffectivePool"/> instances.
        /// </summary>
        /// <param name="miner">Miner to use in resolving pool worker and password.</param>
        /// <param name="poolList">Pools to convert.</param>
        /// <param name="makeApiSafe">Value indicating whether to make values API safe (removing restricted characters).</param>
        /// <returns></returns>
        public static List<EffectivePool> GetEffectivePools(MinerBase miner, List<SinglePool> poolList, bool makeApiSafe = false)
        {
            // Null entries in poolList are skipped. A null poolList throws when the foreach
            // begins.
            List<EffectivePool> ret = new List<EffectivePool>();

            foreach (var pool in poolList)
            {
                if (pool != null)
                {
                    ret.Add(new EffectivePool(miner, pool, makeApiSafe));
                }

            }

            return ret;
        }



    }
}
