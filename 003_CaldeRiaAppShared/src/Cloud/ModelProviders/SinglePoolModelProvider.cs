using CaldeRia.Infrastructure.Cloud.WebModels.Pools;
using CaldeRia.Infrastructure.Contracts.Pool;

namespace CaldeRia.App.Shared.WebModels
{
    /// <summary>
    /// A single pool as the web sends it to be added or changed; an algorithm given is the pool's
    /// own.
    /// </summary>
    public class SinglePoolModelProvider : SinglePoolModel, IReconstructor<SinglePool>
    {
        int? IReconstructor<SinglePool>.ID
        {
            get => ID;
            set => ID = value ?? 0;
        }

        public void ReconstructTo(ref SinglePool obj)
        {
            obj.Description = Description;
            obj.Url = Url;
            obj.WorkerName = WorkerName;
            obj.WalletAddress = WalletAddress;
            obj.PlainWorkerPassword = PlainWorkerPassword;
            obj.ProfitFactor = ProfitFactor;
            if (!string.IsNullOrEmpty(CoinAlgorithm))
            {
                obj.UseCustomAlgorithm = true;
                obj.CustomAlgorithm = CoinAlgorithm;
            }
        }
    }
}
