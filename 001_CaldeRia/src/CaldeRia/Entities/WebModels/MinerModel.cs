/*
 * Builds the web view of one miner by ID. Populate looks the miner up, checks view permission for
 * the optional user group and fills display parts from a MinerDisplay. Only when the status update
 * is valid does it build a PoolModel per reported pool and a DeviceModel per reported device,
 * sorted into GPU, PGA and ASIC lists. Operation flags combine operation permission with the
 * miner's enabled features. Timestamps are always set, so a missing or hidden miner still yields a
 * stamped but otherwise empty model.
 */
using CaldeRia.Entities.Account;
using CaldeRia.Entities.Settings;
using CaldeRia.Infrastructure.Contracts.Commands;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Status;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace CaldeRia.Entities.WebModels
{
    public class MinerModel : WebResponseBase
    {
        public MinerModel()
        {
            this.PoolList = new List<PoolModel>();
            this.GpuList = new List<DeviceModel>();
            this.PgaList = new List<DeviceModel>();
            this.AsicList = new List<DeviceModel>();
        }

        public string ID { get; set; }
        public string Name { get; set; }
        [JsonIgnore]
        public string Description { get; set; }
        public string Pool { get; set; }
        public string Temperature { get; set; }
        public StatusInfoModel StatusInfo { get; set; }
        public ProgressInfoModel ProgressInfo { get; set; }
        public SpeedInfoModel SpeedInfo { get; set; }
        public CoinInfoModel CoinInfo { get; set; }
        public DateTime UpdatedUtc { get; set; }
        public string Updated { get; set; }

        public List<PoolModel> PoolList { get; set; }
        public List<DeviceModel> GpuList { get; set; }
        public List<DeviceModel> PgaList { get; set; }
        public List<DeviceModel> AsicList { get; set; }

        /// <summary>
        /// Derived from the list counts on each read; all four stay false until Populate adds
        /// entries.
        /// </summary>
        public bool HasPool { get { return this.PoolList.Count > 0; } }
        public bool HasGpu { get { return this.GpuList.Count > 0; } }
        public bool HasPga { get { return this.PgaList.Count > 0; } }
        public bool HasAsic { get { return this.AsicList.Count > 0; } }

        public bool CanReboot { get; set; }
        public bool CanStop { get; set; }
        public bool CanRestart { get; set; }
        public bool CanStart { get; set; }
        public bool CanPool { get; set; }
        public bool HasValidStatus { get; set; }

        /// <summary>
        /// Lists are appended to, not reset, so call this once per instance. The optional user
        /// group goes straight to both permission checks.
        /// </summary>
        public void Populate(int id, UserGroup filterUserGroup = null)
        {
            var miner = MinerApplication.GetInstance().GetMinerManager().GetMiner(id);

            if (miner != null)
            {
                if (MinerApplication.GetInstance().GetPermissionManager().HasPermission(SecureFeatureType.MinerView, miner.ID, filterUserGroup))
                {
                    var minerDisplay = new MinerDisplay(miner, TreeMode.Full);

                    this.ID = miner.ID.ToString();
                    this.Name = miner.Description;
                    this.Description = minerDisplay.GetDescription(false);
                    this.Pool = minerDisplay.GetPoolDisplay(false);
                    this.StatusInfo = minerDisplay.GetStatusInfo();
                    this.Temperature = minerDisplay.GetTemperature();
                    this.ProgressInfo = minerDisplay.GetProgressInfo();
                    this.SpeedInfo = minerDisplay.GetSpeedInfo();
                    this.CoinInfo = minerDisplay.GetCoinInfo();

                    // HasValidStatus gates both the pool and device loops, and each loop also
                    // checks StatusUpdate and its list for null before iterating.
                    this.HasValidStatus = miner.ValidateStatusUpdate();

                    PoolModel item1;
                    if (this.HasValidStatus && miner.StatusUpdate != null && miner.StatusUpdate.PoolStatusList != null)
                    {
                        foreach (var item in miner.StatusUpdate.PoolStatusList)
                        {
                            item1 = new PoolModel();

                            // PoolModel.Populate resolves the pool again by runtime ID and returns
                            // false when it cannot, so such pools are dropped. No user group is
                            // passed here, so PoolModel checks operation permission with its
                            // default null argument.
                            if (item1.Populate(id, item.RuntimeId))
                            {
                                this.PoolList.Add(item1);
                            }
                        }
                    }


                    DeviceDisplay item2;
                    DeviceModel item21;
                    if (this.HasValidStatus && miner.StatusUpdate != null && miner.StatusUpdate.DeviceStatusList != null)
                    {
                        var statusList = miner.StatusUpdate.DeviceStatusList;

                        foreach (var item in statusList)
                        {
                            item2 = new DeviceDisplay(miner, item, null);
                            item21 = new DeviceModel();
                            item21.Populate(item2);

                            // The three checks are independent; a device whose type is none of
                            // these kinds is still built but added to no list.
                            if (item.Type == Infrastructure.Contracts.Devices.DeviceType.Gpu)
                            {
                                this.GpuList.Add(item21);
                            }

                            if (item.Type == Infrastructure.Contracts.Devices.DeviceType.Pga)
                            {
                                this.PgaList.Add(item21);
                            }

                            if (item.Type == Infrastructure.Contracts.Devices.DeviceType.Asic)
                            {
                                this.AsicList.Add(item21);
                            }
                        }
                    }

                    {
                        // Permission is checked once and reused. Each of the first four flags
                        // needs both that permission and the matching flag in the enabled feature
                        // set, e.g. features with Stop but not Reboot give CanStop true and
                        // CanReboot false. CanPool instead needs IsPrivileged.
                        var hasOperationPermissions = MinerApplication.GetInstance().GetPermissionManager().HasPermission(SecureFeatureType.MinerOperation, miner.ID, filterUserGroup);
                        this.CanReboot = hasOperationPermissions && miner.GetEnabledFeatures().Feature.HasFlag(MinerCommandType.Reboot);
                        this.CanStop = hasOperationPermissions && miner.GetEnabledFeatures().Feature.HasFlag(MinerCommandType.Stop);
                        this.CanRestart = hasOperationPermissions && miner.GetEnabledFeatures().Feature.HasFlag(MinerCommandType.Restart);
                        this.CanStart = hasOperationPermissions && miner.GetEnabledFeatures().Feature.HasFlag(MinerCommandType.Start);
                        this.CanPool = hasOperationPermissions && miner.IsPrivileged;
                    }
                }
            }

            // Set even when the miner is missing or not viewable; UpdatedUtc keeps the UTC instant
            // while Updated holds a local-time string.
            this.UpdatedUtc = DateTime.UtcNow;
            this.Updated = DateTime.Now.ToString();
        }
    }
}
