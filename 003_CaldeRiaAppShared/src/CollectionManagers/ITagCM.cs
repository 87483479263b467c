using CaldeRia.Infrastructure.Entities;
using CaldeRia.Infrastructure.Contracts.Miner;

namespace CaldeRia.App.Shared.CollectionManagers
{
    /// <summary>
    /// The tags that can be put on miners.
    /// </summary>
    public interface ITagCM : ICollectionManager<MinerTag>
    {
    }
}
