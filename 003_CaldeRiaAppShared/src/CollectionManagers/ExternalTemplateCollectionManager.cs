/*
 * Keeps external miner templates in their own collection, configData.ExternalTemplateList, with a
 * separate id counter. When templates are imported, their host and profit references are remapped
 * in the same way as those of live external miners.
 */
using CaldeRia.Infrastructure.Entities;
using CaldeRia.Infrastructure.Contracts.Miner;

using System.Collections.Generic;

namespace CaldeRia.App.Shared.CollectionManagers
{
    public class ExternalTemplateCollectionManager : CollectionManager<ExternalMiner>, IExternalTemplateCM
    {
        public ExternalTemplateCollectionManager() : base(configData.ExternalTemplateList, configData.CollectionNextIdentifier.ExternalTemplateId)
        {
        }

        protected override void UpdateOriginalList(List<ExternalMiner> originalList, int currentHighestId)
        {
            configData.ExternalTemplateList = originalList;
            configData.CollectionNextIdentifier.ExternalTemplateId = currentHighestId;
        }

        /// <summary>
        /// Points RemoteProxyHostId at the remapped host id. ProfitProfileId is remapped through
        /// the profit profile table when ProfitProfileType is ProfitProfile, and through the profit
        /// group table otherwise.
        /// </summary>
        public override void UpdateReferences(ExternalMiner item, CollectionIdMappings idMappings)
        {
            item.RemoteProxyHostId = idMappings.GetUpdatedId(idMappings.HostList, item.RemoteProxyHostId);
            item.ProfitProfileId = idMappings.GetUpdatedId(item.ProfitProfileType == Infrastructure.Contracts.Miner.ProfitProfileType.ProfitProfile ? idMappings.ProfitProfileList : idMappings.ProfitGroupList, item.ProfitProfileId);
        }
    }
}
