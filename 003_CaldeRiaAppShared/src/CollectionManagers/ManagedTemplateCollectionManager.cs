using CaldeRia.Infrastructure.Contracts.Miner;
using System.Collections.Generic;

namespace CaldeRia.App.Shared.CollectionManagers
{
    /// <summary>
    /// Managed-miner templates, kept apart from the managed miners themselves.
    /// </summary>
    public class ManagedTemplateCollectionManager : CollectionManager<ManagedMiner>, IManagedTemplateCM
    {
        public ManagedTemplateCollectionManager() : base(configData.ManagedTemplateList, configData.CollectionNextIdentifier.ManagedTemplateId)
        {
        }

        protected override void UpdateOriginalList(List<ManagedMiner> originalList, int currentHighestId)
        {
            configData.ManagedTemplateList = originalList;
            configData.CollectionNextIdentifier.ManagedTemplateId = currentHighestId;
        }
    }
}
