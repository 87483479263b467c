/*
 * Pools fixed-size char arrays, each identified by its index in the pool list. Allocate hands out
 * the lowest free index and grows the list when none is free, while Release marks an index free
 * again. A single lock object guards both the list and the free set.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GARVARO.Infrastructure.Buffers
{
    public class CharArrayPool
    {
        public const int NotAllocated = -1;

        private int m_ItemSize;
        private List<char[]> m_AllocationPool = new List<char[]>();
        /// <summary>
        /// Holds the indexes into m_AllocationPool that are available; any index not in it is in
        /// use.
        /// </summary>
        private HashSet<int> m_FreeAllocations = new HashSet<int>();
        private Object m_SynchObj = new Object();

        public CharArrayPool(int itemSize, int intiialPoolSize)
        {
            m_ItemSize = itemSize;

            for(int i = 0; i <intiialPoolSize; i++)
            {
                AddArray(i);
            }
        }

        /// <summary>
        /// Arrays are only ever appended, so id must equal the current count for it to match the
        /// new array's index.
        /// </summary>
        private void AddArray(int id, bool free=true)
        { 
            if(free)
            {
                m_FreeAllocations.Add(id);
            }
            m_AllocationPool.Add(new char[m_ItemSize]);
        }

        public char[] GetArray()
        {
            return null;
        }

        public int Allocate(out char[] arr)
        {
            int allocationId = -1;
            lock (m_SynchObj)
            {
                for (int i = 0; i < m_AllocationPool.Count; i++)
                {
                    bool free = m_FreeAllocations.Contains(i);
                    if(free)
                    {
                        allocationId = i;
                        break;
                    }
                }

                var hasFreeArray = allocationId != NotAllocated;
                if(hasFreeArray)
                {
                    m_FreeAllocations.Remove(allocationId);
                }
                else
                {
                    // Example: with two arrays both in use, the new id is 2 and the list grows to
                    // three. The new id is not marked free because it is handed out at once.
                    allocationId = m_AllocationPool.Count;
                    AddArray(m_AllocationPool.Count, free: false);
                }
            }

            arr = m_AllocationPool[allocationId];

            return allocationId;
        }

        public void Release(int allocationId)
        {
            lock (m_SynchObj)
            {
                // Adding to a set makes a repeated release of a still free id harmless; an id given out
                // again must not be released by its earlier owner.
                m_FreeAllocations.Add(allocationId);
            }
        }
    }
}
