using System.Collections.Generic;
using System.Linq;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.Infrastructure.Cloud.WebModels;
using CaldeRia.Infrastructure.Entities.Engines;
using GARVARO.Infrastructure;

namespace CaldeRia.App.Shared.WebModels
{
    /// <summary>
    /// The pools and the mining software of the cloud upload, for choosing them from the cloud.
    /// </summary>
    public class PoolSoftwareModelProvider : PoolSoftwareModel
    {
        public void Populate()
        {
            Pools = ObjectContainer.Get<ISinglePoolCM>().GetAll().Select(p => new PoolAlgorithmModel
            {
                ID = p.ID,
                Name = string.IsNullOrEmpty(p.Description) ? p.Url : p.Description,
                Type = p.Type.ToString(),
                Algorithm = p.UseCustomAlgorithm ? p.CustomAlgorithm : p.Coin?.Algorithm
            }).ToList();

            List<EngineInfoDefinition> software = ObjectContainer.Get<ISoftwareModelManager>()?.Software?.Software ?? new List<EngineInfoDefinition>();
            Software = software.Where(s => !s.ExcludeFromListing).Select(s => new SoftwareAlgorithmModel
            {
                EngineType = s.EngineType,
                DisplayName = s.Name,
                Algorithms = new List<string>()
            }).ToList();
        }
    }
}
