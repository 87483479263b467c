/*
 * Contract for highlighting miners and groups by a HighlightColorPropertyType. Miners and groups
 * each have their own update and clear operations and their own event that carries a List<int>.
 */
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.MinerGroup;
using CaldeRia.Infrastructure.Entities;
using System;
using System.Collections.Generic;

namespace CaldeRia.App.Shared.Mining
{
    public interface IHighlightManager
    {
        event EventHandler<List<int>> HighlightGroupUpdated;
        event EventHandler<List<int>> HighlightUpdated;

        void ClearAll();
        void ClearAllGroups();
        string GetDisplayInfo(bool isMiner, int index);
        void Update(List<MinerBase> minerList, HighlightColorPropertyType highlightType);
        void UpdateGroups(List<MinerGroup> groupList, HighlightColorPropertyType highlightType);
    }
}
