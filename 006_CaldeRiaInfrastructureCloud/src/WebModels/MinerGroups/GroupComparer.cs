/*
 * Orders groups by a given list of IDs, and uses the ID itself for groups missing from that list.
 */
using System;
using System.Collections.Generic;

namespace CaldeRia.Infrastructure.Cloud.WebModels.MinerGroups
{
    public class GroupComparer : IComparer<GroupModel>
    {
        private readonly Dictionary<int, int> sortDic = new Dictionary<int, int>();

        /// <summary>
        /// Maps each ID to its position in the list, and a repeated ID makes Add throw.
        /// </summary>
        public GroupComparer(List<int> sortOrder)
        {
            int i = 0;
            foreach (int value in sortOrder)
            {
                sortDic.Add(value, i);
                i++;
            }
        }

        /// <summary>
        /// With sortOrder [7, 3], group 7 gets 0 and group 3 gets 1, so 7 sorts first, and an
        /// unlisted group 5 keeps 5 and sorts after both.
        /// </summary>
        public int Compare(GroupModel v1, GroupModel v2)
        {
            if (!sortDic.TryGetValue(v1.ID, out int v1Index))
            {
                v1Index = v1.ID;
            }

            if (!sortDic.TryGetValue(v2.ID, out int v2Index))
            {
                v2Index = v2.ID;
            }

            return v1Index.CompareTo(v2Index);
        }
    }
}
