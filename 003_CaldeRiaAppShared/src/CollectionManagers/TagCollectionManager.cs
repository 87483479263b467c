using CaldeRia.Infrastructure.Contracts.Miner;
using System.Collections.Generic;

namespace CaldeRia.App.Shared.CollectionManagers
{
    public class TagCollectionManager : CollectionManager<MinerTag>, ITagCM
    {
        public TagCollectionManager() : base(configData.MinerTags, configData.CollectionNextIdentifier.MinerTagId)
        {
        }

        protected override void UpdateOriginalList(List<MinerTag> originalList, int currentHighestId)
        {
            configData.MinerTags = originalList;
            configData.CollectionNextIdentifier.MinerTagId = currentHighestId;
        }
    }
}
