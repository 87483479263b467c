using System.Collections.Generic;

namespace CaldeRia.App.Shared.Rules
{
    /// <summary>
    /// Orders triggered miners the way the miner list shows them: by sort order, then by id, so a
    /// rule that acts on only some of them takes them from the top of the list.
    /// </summary>
    public class TriggeredMinerComparer : IComparer<TriggeredMiner>
    {
        public int Compare(TriggeredMiner x, TriggeredMiner y)
        {
            int sortX = x?.Miner?.SortOrder ?? int.MaxValue;
            int sortY = y?.Miner?.SortOrder ?? int.MaxValue;
            if (sortX != sortY)
            {
                return sortX.CompareTo(sortY);
            }
            return (x?.Miner?.ID ?? int.MaxValue).CompareTo(y?.Miner?.ID ?? int.MaxValue);
        }
    }
}
