using CaldeRia.Infrastructure.Cloud.WebModels;
using CaldeRia.Infrastructure.Contracts.Miner;

namespace CaldeRia.App.Shared.WebModels
{
    /// <summary>
    /// A miner tag as the web sends it to be added or changed.
    /// </summary>
    public class MinerTagModelProvider : MinerTagModel, IReconstructor<MinerTag>
    {
        public void ReconstructTo(ref MinerTag obj)
        {
            obj.Description = Description;
            obj.Color = Color;
        }
    }
}
