/*
 * Carries a set of miner IDs together with up to three pool slots; each slot has a pool ID, a
 * custom-pool flag, a URL, a worker name and a worker password, with the slot number as the
 * property suffix. There is no constructor, so MinerIds stays null until a caller or deserializer
 * sets it.
 */
using System.Collections.Generic;

namespace CaldeRia.Infrastructure.Cloud.WebModels.Pools
{
    // ReSharper disable once ClassNeverInstantiated.Global
    public class DefaultPoolsModel
    {
        #region Properties

        // ReSharper disable UnusedAutoPropertyAccessor.Global

        public List<int> MinerIds { get; set; }
        public int PoolId1 { get; set; }
        public bool CustomPool1 { get; set; }
        public string Url1 { get; set; }
        public string Worker1 { get; set; }
        public string WorkerPassword1 { get; set; }

        public bool UsePool2 { get; set; }
        public int PoolId2 { get; set; }
        /// <summary>
        /// Slots 2 and 3 differ from slot 1 in two ways: each has a UsePool flag, and its
        /// custom-pool flag is nullable, so it can be left unset.
        /// </summary>
        public bool? CustomPool2 { get; set; }
        public string Url2 { get; set; }
        public string Worker2 { get; set; }
        public string WorkerPassword2 { get; set; }

        public bool UsePool3 { get; set; }
        public int PoolId3 { get; set; }
        public bool? CustomPool3 { get; set; }
        public string Url3 { get; set; }
        public string Worker3 { get; set; }
        public string WorkerPassword3 { get; set; }

        // ReSharper restore UnusedAutoPropertyAccessor.Global

        #endregion Properties
    }
}
