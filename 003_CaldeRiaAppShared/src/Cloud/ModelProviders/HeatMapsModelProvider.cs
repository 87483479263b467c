using System;
using System.Collections.Generic;
using System.Linq;
using CaldeRia.App.Shared.Account;
using CaldeRia.App.Shared.Application.Security;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.Mining;
using CaldeRia.Infrastructure.Cloud.WebModels.MinerGroups;
using CaldeRia.Infrastructure.Contracts.Miner;
using GARVARO.Infrastructure;

namespace CaldeRia.App.Shared.WebModels
{
    /// <summary>
    /// The heat maps of the cloud upload: one per miner group, its miners the user group sees in a
    /// square grid, row by row.
    /// </summary>
    public class HeatMapsModelProvider : HeatMapsAllModel
    {
        public void Populate(UserGroup userGroup)
        {
            List<MinerBase> miners = ObjectContainer.Get<ISecurityManager>().FilterMiners(ObjectContainer.Get<IMinerCollection>().GetAllMiners(), userGroup);
            HeatMaps = new List<HeatMapModel>();
            foreach (var group in ObjectContainer.Get<IMinerGroupCM>().GetHeatMapsAll())
            {
                List<MinerBase> inGroup = miners.Where(m => m.GroupID == group.ID).ToList();
                int columns = Math.Max(1, (int)Math.Ceiling(Math.Sqrt(inGroup.Count)));
                var heatMap = new HeatMapModel
                {
                    Id = group.ID,
                    Name = group.GetDescription(),
                    Columns = columns,
                    Rows = (inGroup.Count + columns - 1) / columns,
                    RowsFromTop = true,
                    Map = new List<List<HeatMapMinerModel>>()
                };
                for (int i = 0; i < inGroup.Count; i += columns)
                {
                    heatMap.Map.Add(inGroup.Skip(i).Take(columns).Select(m => new HeatMapMinerModel
                    {
                        Id = m.ID,
                        Name = m.GetDescription(),
                        Pool = m.StatusUpdate?.PoolStatusList?.FirstOrDefault()?.Url
                    }).ToList());
                }
                HeatMaps.Add(heatMap);
            }
        }
    }
}
