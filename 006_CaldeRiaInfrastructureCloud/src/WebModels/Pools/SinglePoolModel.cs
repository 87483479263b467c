/*
 * Describes one pool by ID and description, along with the coin it mines (class, short name,
 * display name and algorithm). It also holds the connection URL, worker name, wallet address,
 * worker password, a predefined flag and a profit factor. Like GroupPoolModel, it implements
 * IWebParam.
 */
using System.Runtime.Serialization;
using CaldeRia.Infrastructure.Cloud.CommandModels;

namespace CaldeRia.Infrastructure.Cloud.WebModels.Pools
{
    // ReSharper disable once ClassNeverInstantiated.Global
    public class SinglePoolModel : IWebParam
    {
        #region Properties

        // ReSharper disable UnusedAutoPropertyAccessor.Global

        [DataMember(Name = "id")]
        public int ID { get; set; }

        public string Description { get; set; }

        public string CoinClass { get; set; }

        public string CoinShortName { get; set; }

        public string CoinDisplayName { get; set; }

        public string CoinAlgorithm { get; set; }

        public string Url { get; set; }

        public string WorkerName { get; set; }

        public string WalletAddress { get; set; }

        public string PlainWorkerPassword { get; set; }

        public bool IsPredefined { get; set; }

        /// <summary>
        /// ProfitFactor has no default set here, so it reads 0 unless assigned.
        /// </summary>
        public double ProfitFactor { get; set; }

        // ReSharper restore UnusedAutoPropertyAccessor.Global

        #endregion Properties
    }
}
