/*
 * Ties one pool allocation to a disposable scope, so a using block returns the array to the pool.
 */
using System;

namespace GARVARO.Infrastructure.Buffers
{
    public class CharArrayPoolRequest : IDisposable
    {
        private CharArrayPool m_Pool;
        private int m_AllocationId = CharArrayPool.NotAllocated;


        public CharArrayPoolRequest(CharArrayPool pool)
        {
            m_Pool = pool;
        }

        public void AllocateArray(out char[] arr)
        {
            m_AllocationId = m_Pool.Allocate(out arr);
        }

        public void Dispose()
        {
            var doRelease = m_AllocationId != CharArrayPool.NotAllocated;
            if(doRelease)
            {
                m_Pool.Release(m_AllocationId);
                // Resetting the id makes a second Dispose do nothing, and a Dispose without
                // AllocateArray releases nothing.
                m_AllocationId = CharArrayPool.NotAllocated;
            }
        }
    }
}
