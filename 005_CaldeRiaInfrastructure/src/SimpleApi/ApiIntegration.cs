using System.Collections.Generic;
using CaldeRia.Infrastructure.Contracts.Status;

namespace CaldeRia.Infrastructure.SimpleApi
{
    /// <summary>
    /// Contract containing all of the things an API integration needs to provide
    /// </summary>
    public class ApiIntegration
    {
        /// <summary>
        /// All three status members start non-null, so AddDevice and AddPool work right after
        /// construction.
        /// </summary>
        public ApiIntegration()
        {
            SetMinerStatusInternal(new MinerStatusApi());
            SetDeviceList(new List<DeviceStatusApi>());
            SetPoolList(new List<PoolStatusApi>());
        }

        /// <summary>
        /// Description of the miner.  This should be specific to the miner integrated and not include any GPU information
        /// </summary>
        public string MinerDescription { get; set; }

        /// <summary>
        /// Number of physical GPUs.  If provided, CaldeRia will ignore the number of GPUs the miner integration provides,
        /// which can be useful for miners that do not report this
        /// </summary>
        public int? OverrideGpuCount { get; set; }

        /// <summary>
        /// This determines the assumption CaldeRia makes when there are multiple GPUs reported
        /// Ideally, the miner integration will provide correct offsets so that this will not matter
        /// </summary>
        public DeviceMapStrategy DeviceMapStrategy { get; set; }

        /// <summary>
        /// Status information for the miner.
        /// </summary>
        public MinerStatusApi MinerStatus { get; private set; }

        /// <summary>
        /// MinerStatus has a private setter; SetMinerStatus is the public way to replace it.
        /// </summary>
        private void SetMinerStatusInternal(MinerStatusApi apiMiner)
        {
            MinerStatus = apiMiner;
        }


        /// <summary>
        /// Status on each device.
        /// </summary>
        public List<DeviceStatusApi> DeviceList { get; private set; }

        private void SetDeviceList(List<DeviceStatusApi> apiDeviceList)
        {
            DeviceList = apiDeviceList;
        }

        /// <summary>
        /// Status on each pool.
        /// </summary>
        public List<PoolStatusApi> PoolList { get; private set; }

        private void SetPoolList(List<PoolStatusApi> apiPoolList)
        {
            PoolList = apiPoolList;
        }

        /// <summary>
        /// If true, CaldeRia will calculate the total hashrates for the miner by combining the reported device hashrates.
        /// If unchecked, CaldeRia will use the miner's total hashrates as reported
        /// </summary>
        public bool CalculateTotalHashratesFromDevices { get; set; }

        /// <summary>
        /// If true, CaldeRia will calculate the total accepted and rejected shares for the miner by combining the reported device accepted and rejected shares.
        /// If unchecked, CaldeRia will use the miner's total shares as reported
        /// </summary>
        public bool CalculateTotalSharesFromDevices { get; set; }

        /// <summary>
        /// If true, CaldeRia will calculate the total hardware errors for the miner by combining the reported device hardware errors.
        /// If unchecked, CaldeRia will use the miner's total hardware errors as reported
        /// </summary>
        public bool CalculateTotalHwErrorsFromDevices { get; set; }

        /// <summary>
        /// If true, CaldeRia will use this list as the list of managed pools that can be switched.
        /// If unticked, Calderia will use its own list of managed pools to be mapped to these
        /// </summary>
        public bool UseApiPoolListForManaged { get; set; }

        /// <summary>
        /// Does this support multiple pools (primary, secondary, backup)
        /// </summary>
        public bool SupportsMultiplePools { get; set; }

        /// <summary>
        /// true for dual miners that show two pools/algos thru /summary api
        /// </summary>
        public bool IsDualMining { get; set; }

        /// <summary>
        /// Set the status for the miner
        /// </summary>
        /// <param name="statusApi">Status for the miner</param>
        public void SetMinerStatus(MinerStatusApi statusApi)
        {
            // Passing null here is not checked, so MinerStatus can become null afterwards.
            SetMinerStatusInternal(statusApi);
        }

        /// <summary>
        /// Add a device status
        /// </summary>
        /// <param name="deviceApi">the device status</param>
        public void AddDevice(DeviceStatusApi deviceApi)
        {
            DeviceList.Add(deviceApi);
        }

        /// <summary>
        /// Add a pool status
        /// </summary>
        /// <param name="url">Pool url</param>
        /// <param name="algorithm">Pool algorithm</param>
        /// <param name="worker">Pool worker username</param>
        public void AddPool(string url, string algorithm, string worker = null)
        {
            // Pools added this way are constructed with false, and GetFirstPrimaryPool finds them
            // through the IsDualPool check.
            PoolList.Add(new PoolStatusApi(false)
            {
                Url = url,
                Algorithm = algorithm,
                Worker = worker
            });
        }

        /// <summary>
        /// Add a pool status
        /// </summary>
        /// <param name="poolApi">The pool status</param>
        public void AddPool(PoolStatusApi poolApi)
        {
            PoolList.Add(poolApi);
        }

        public PoolStatusApi GetFirstPrimaryPool()
        {
            // Returns the first pool, in insertion order, whose IsDualPool is false, or null if
            // the list holds none.
            return PoolList.Find(a => !a.IsDualPool);
        }

        public PoolStatusApi GetFirstDualPool()
        {
            // Returns the first dual pool, or null when IsDualMining data was never added.
            return PoolList.Find(a => a.IsDualPool);
        }
    }
}
