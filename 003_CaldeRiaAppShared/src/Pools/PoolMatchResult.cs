/*
 * Holds the outcome of a pool match; AutoPoolManager reads a null Pool as no match and stops
 * searching.
 */
using CaldeRia.Infrastructure.Contracts.Pool;

namespace CaldeRia.App.Shared.Pools
{
    public class PoolMatchResult
    {
        private SinglePool pool;

        public SinglePool Pool
        {
            get { return pool; }
            set { pool = value; }
        }
        private bool multipleHits;

        public bool MultipleHits
        {
            get { return multipleHits; }
            set { multipleHits = value; }
        }


    }
}
