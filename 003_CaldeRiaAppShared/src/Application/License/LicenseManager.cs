/*
 * Enforces a miner licence limit. It counts external and managed miners into a MinerCount snapshot
 * and disables unlicensed external miners whose status arrives while consumption exceeds the
 * edition limit. It also tries to re-enable those miners once there is room. The snapshot in
 * currentMinerCount is refreshed under a static lock by a 2-second timer, and again by the status
 * and limit-query methods before they read it. A 15-second timer retries disabled external miners.
 * Limit checks per miner are throttled to one every 10 seconds, and enable or disable commands go
 * out through IMinerCS without being awaited.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using CaldeRia.App.Shared.CollectionManagers;
using CaldeRia.App.Shared.ClientServer.Interfaces;
using CaldeRia.App.Shared.Application.Security;
using CaldeRia.App.Shared.Settings;
using CaldeRia.Infrastructure.Contracts.Commands;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Status;
using GARVARO.Infrastructure;

namespace CaldeRia.App.Shared.Application.License
{
    public class LicenseManager : ILicenseManager
    {
        /// <summary>
        /// Resolved from ObjectContainer when the instance is constructed, so these services must
        /// already be registered by then.
        /// </summary>
        private IExternalMinerCM externalMinerCollection = ObjectContainer.Get<IExternalMinerCM>();
        private IManagedMinerCM managedMinerCollection = ObjectContainer.Get<IManagedMinerCM>();
        private ISecurityManager securityManager = ObjectContainer.Get<ISecurityManager>();
        private ConfigData configData = ObjectContainer.Get<ConfigData>();
        private MinerCount currentMinerCount;

        /// <summary>
        /// Per-miner time of the last status that was checked against the limit. Entries go when
        /// the miner leaves the external collection or is disabled.
        /// </summary>
        private ConcurrentDictionary<int, DateTime> minerStatusUpdateLastTime = new ConcurrentDictionary<int, DateTime>();

        private LazyCache<int> minerCountCacheLazy = new LazyCache<int>(TimeSpan.FromSeconds(5), null);

        private TimerEvent timerEvent1 = new TimerEvent();
        private TimerEvent timerEvent2 = new TimerEvent();

        /// <summary>
        /// Ids of miners disabled by DisableMiner; the value repeats the key. ReenableDisabledMiner
        /// removes an entry before sending the re-enable command.
        /// </summary>
        private ConcurrentDictionary<int, int> disabledMinersWithoutLicense = new ConcurrentDictionary<int, int>();

        /// <summary>
        /// Static, so every LicenseManager instance shares this one lock.
        /// </summary>
        private static readonly object _lock = new object();

        public LicenseManager()
        {
            // Counted before the timers start, so currentMinerCount is set before the first status
            // update is processed.
            CountMiners();
            externalMinerCollection.Updated += ExternalMinerCollection_Updated;
            // Intervals are in milliseconds: a re-enable pass every 15 s and a recount every 2 s.
            timerEvent1.CreateIntervalCallback(15000, ReenableDisabledMiners); 
            timerEvent2.CreateIntervalCallback(2000, CountMiners);
        }


        private void CountMiners()
        {
            lock (_lock)
            {
                currentMinerCount = GetCurrentMinerCount();
            }
        }

        /// <summary>
        /// Drops throttle entries for ids no longer found in the external collection. A
        /// ConcurrentDictionary may be modified while it is being enumerated.
        /// </summary>
        private void ExternalMinerCollection_Updated(object sender, EventArgs e)
        {
            if (minerStatusUpdateLastTime.Count > 0)
            {
                foreach(var update in minerStatusUpdateLastTime) {
                    var miner = externalMinerCollection.GetById(update.Key);
                    if (miner == null) {
                        DateTime removed;
                        minerStatusUpdateLastTime.TryRemove(update.Key, out removed);
                    }
                }
            }
        }

        /// <summary>
        /// Passes each currently disabled external miner to TryReenableDisabledMiner, whose
        /// firmware checks decide whether a command is sent.
        /// </summary>
        private void ReenableDisabledMiners() {
            var enabledMiners = externalMinerCollection.GetAllCopy().Where(d => !d.Enabled);
            foreach (var miner in enabledMiners) {
                TryReenableDisabledMiner(miner.ID);
            }
  
        }

        public int FirmwareLicenseMinerCount() => externalMinerCollection.GetAllCopy().Count(d => d.HasFirmwareLicense);
        public int CaldeRiaFirmwareCount() => externalMinerCollection.GetAllCopy().Count(d => d.IsAwesomeFirmwareConfirmed());
        public int CaldeRiaFirmwareLicenseConfirmedCount() => externalMinerCollection.GetAllCopy().Count(d => d.IsAwesomeFirmwareLicenseConfirmed());
        /// <summary>
        /// Excludes miners that are also confirmed by IsAwesomeFirmwareConfirmed, so those are not
        /// counted under both firmwares.
        /// </summary>
        public int VnishFirmwareCount() => externalMinerCollection.GetAllCopy().Count(d => d.IsVnishFirmwareConfirmed() && !d.IsAwesomeFirmwareConfirmed());

        /// <summary>
        /// Returns true when a re-enable or disable command was sent. A miner with its own firmware
        /// licence returns false at once. CountMiners takes the same lock again, which is allowed
        /// because C# locks are re-entrant for the owning thread.
        /// </summary>
        public bool ProcessExternalMinerStatus(ExternalMiner externalMiner, StatusUpdate status)
        {
            lock (_lock)
            {
                // Count total usage
                CountMiners();

                if (externalMiner.HasFirmwareLicense)
                    return false;

                // Re-enabling is tried first. Disabling is reached only when that fails, and only
                // if the throttled check reports consumption over the limit.
                if (CanReEnableMiner(externalMiner) && ReenableDisabledMiner(externalMiner.ID))
                    return true;
                else if (CheckMiner(status) && DisableMiner(externalMiner.ID))
                    return true;
                
                return false;
            }
            
        }

        /// <summary>
        /// All three conditions must hold, in this order. The enabled managed count must be below
        /// the edition limit, the id must be recorded as disabled here (it is removed at this
        /// step), and the firmware check must pass.
        /// </summary>
        private bool ReenableDisabledMiner(int id)
        {
            return managedMinerCollection.GetAllCopy().Where(d => d.Enabled).Count() < GetMinerLimit()
                && disabledMinersWithoutLicense.TryRemove(id, out int mid)
                && TryReenableDisabledMiner(mid);
        }

        /// <summary>
        /// Returns false for null or already enabled miners.
        /// </summary>
        public bool CanReEnableMiner(MinerBase miner )
        {
            // A disabled miner may be enabled when its firmware brings a licence or the limit has room.
            return miner == null ? false : !miner.Enabled && (miner.HasFirmwareLicense || CanAddMoreExternalMiners());
        }

        /// <summary>
        /// Sends the re-enable command only in two cases: the miner is confirmed as the first
        /// firmware with its licence confirmed, or it is confirmed as Vnish. True means the command
        /// was started, not that it completed.
        /// </summary>
        private bool TryReenableDisabledMiner(int id)
        {
            var miner = externalMinerCollection.GetById(id);
            if (miner != null && (miner.IsAwesomeFirmwareConfirmed() || miner.IsVnishFirmwareConfirmed()))
            {
                if ((miner.IsAwesomeFirmwareConfirmed() && miner.IsAwesomeFirmwareLicenseConfirmed())
                    || miner.IsVnishFirmwareConfirmed())
                {
                    ObjectContainer.Get<IMinerCS>().EnableDisableConnectionAsync(
                       new List<MinerBase>() { miner }, 
                       MinerCommandType.TryReEnableBadminerLicenseCommand,
                       securityManager.AuditSystem).FireAndForget(nameof(LicenseManager));
                    return true;
                }
                   
            }
            return false;
        }

        /// <summary>
        /// Checks a miner at most once per 10 seconds. For example, a status at t=0 is checked, one
        /// at t=5 s returns false, and one at t=11 s is checked again. The update lambda stores a
        /// fresh UtcNow rather than the captured now.
        /// </summary>
        private bool CheckMiner(StatusUpdate update)
        {
            DateTime l;
            var now = DateTime.UtcNow;
            if (!minerStatusUpdateLastTime.TryGetValue(update.MinerId, out l) || l < now.Subtract(TimeSpan.FromSeconds(10)))
            {
                minerStatusUpdateLastTime.AddOrUpdate(update.MinerId, now, (d, h) => DateTime.UtcNow);
                // Disables once consumption is over the limit, e.g. 11 consumed with a limit of 10.
                return currentMinerCount.Consumed > GetMinerLimit();
            }
            return false;
        }

        /// <summary>
        /// Returns false when the miner is no longer in the collection. Clearing its throttle entry
        /// lets the next status be checked at once.
        /// </summary>
        private bool DisableMiner(int id)
        {
            var miner = externalMinerCollection.GetById(id);
            if (miner == null) return false;

            // Disable
            minerStatusUpdateLastTime.TryRemove(id, out DateTime dt);
            disabledMinersWithoutLicense.TryAdd(id, id);
            ObjectContainer.Get<IMinerCS>().EnableDisableConnectionAsync(
                new List<MinerBase>() { miner },
                MinerCommandType.DisableCaldeRiaLicenseCommand,
                securityManager.AuditSystem).FireAndForget(nameof(LicenseManager));

            return true;
        }


        /// <summary>
        /// Looked up on every call, so a change of edition takes effect without a restart.
        /// </summary>
        private int GetMinerLimit() => ObjectContainer.Get<IRegistrationManager>().GetMinerLimitForCurrentEdition();

        /// <summary>
        /// True when the enabled managed count reaches either limit. For example, 10 enabled with a
        /// configured limit of 10 and an edition limit of 20 gives true.
        /// </summary>
        public bool IsOnManagedMinerLimit()
        {
            var managed = managedMinerCollection.GetAllCopy();
            var enabled = managed.Count(d => d.Enabled);
            return enabled >= configData.MinerLimit || enabled >= GetMinerLimit();
        }

        public bool CheckMinerLimitExceeded(bool forceDisable, bool showWarningDialog = true)
        {
            return CheckMinerLimitExceeded(0, 0, forceDisable, showWarningDialog);
        }

        /// <summary>
        /// With forceDisable, DisableMostMiners runs on the snapshot just taken.
        /// </summary>
        public bool CheckMinerLimitExceeded(int addManagedCount, int addExternalCount, bool forceDisable, bool showWarningDialog = true)
        {
            // Counted now, as a miner just disabled or enabled leaves the timer's count behind.
            CountMiners();
            if (forceDisable)
                DisableMostMiners();

            // Exceeded when the enabled miners, with the ones about to be added, are over the limit.
            return currentMinerCount.TotalEffectiveEnabled + addManagedCount + addExternalCount > GetMinerLimit();
        }

        private bool CheckAnyMinerIsAwesomeFirmware() => externalMinerCollection.GetAllCopy().Any(d => d.IsAwesomeFirmwareConfirmed());

        public bool CanAddMoreManagedMiners()
        {
            // Requires the enabled managed count to be below both configData.MinerLimit and the
            // edition limit.
            return managedMinerCollection.GetAllCopy().Count(d=>d.Enabled) < configData.MinerLimit && !IsOnManagedMinerLimit();
        }

        public bool CanAddMoreExternalMiners()
        {
            // True when one more miner fits, e.g. 9 effective enabled with a limit of 10, counted now.
            CountMiners();
            return (currentMinerCount.TotalEffectiveEnabled + 1) <=  GetMinerLimit();
        }

        /// <summary>
        /// Reads currentMinerCount without recounting. With a limit of 10 and TotalEffective 12,
        /// the first qualifying miner gives 11 ≤ 12 and the second 12 ≤ 12, so both are disabled.
        /// The third gives 13 and is kept, so at most TotalEffective minus the limit are disabled.
        /// </summary>
        public void DisableMostMiners() {
            // Disable exceeding miners

            var l = GetMinerLimit();
            var addUsed = 0;
            foreach (var miner in externalMinerCollection.GetAllCopy().Where(d=> !d.HasFirmwareLicense && d.Enabled)) {
                addUsed++;
                if (l + addUsed <= currentMinerCount.TotalEffective) {
                    DisableMiner(miner.ID);
                }
            }

        }

        /// <summary>
        /// Builds a fresh count from copies of both collections. Managed miners are costed through
        /// CountEffectiveManagedLicenseUsage.
        /// </summary>
        public MinerCount GetCurrentMinerCount()
        {
            var externalMiners = externalMinerCollection.GetAllCopy();
            var managedMiners = managedMinerCollection.GetAllCopy();

            return new MinerCount()
            {
                External = externalMiners.Count,
                ExternalEnabled = externalMiners.Where(d => d.Enabled).Count(),
                ExternalEffectiveEnabled = externalMiners.Where(d => !d.HasFirmwareLicense && d.Enabled).Count(),
                ExternalExclFirmwareLicense = externalMiners.Where(d => !d.HasFirmwareLicense).Count(),
                Managed = managedMiners.Count,
                ManagedEffective = CountEffectiveManagedLicenseUsage(managedMiners),
                ManagedEffectiveEnabled = CountEffectiveManagedLicenseUsage(managedMiners.Where(d => d.Enabled).ToList())
            };
        }

        /// <summary>
        /// Groups miners by DeviceId, and each group costs ceil(n/2). For example, 3 miners on one
        /// device and 1 on another cost 2 + 1 = 3.
        /// </summary>
        public int CountEffectiveManagedLicenseUsage(List<ManagedMiner> managedList) => managedList.GroupBy(d => d.DeviceId).Select(d => d.Count()).Sum(i => (int)Math.Ceiling((double)i / 2));
         
        /// <summary>
        /// Recomputed on each call rather than read from the timer's snapshot.
        /// </summary>
        public int GetLicenseUsageCount() => GetCurrentMinerCount().Consumed;
    }

    public class MinerCount
    {
        public int External { get; set; }
        public int ExternalEnabled { get; set; }
        public int ExternalExclFirmwareLicense { get; set; }
        public int ExternalEffectiveEnabled { get; set; }
        public int Managed { get; set; }
        public int ManagedEffective { get; set; }
        public int ManagedEffectiveEnabled { get; set; }

        /// <summary>
        /// Counts every external miner, enabled or not, plus the effective managed usage.
        /// </summary>
        public int TotalEffective { get { return External + ManagedEffective; } }
        public int TotalEffectiveEnabled { get { return ExternalEnabled + ManagedEffectiveEnabled; } }

        /// <summary>
        /// Leaves out firmware-licensed external miners. For example, 5 enabled external miners of
        /// which 2 are licensed, plus 3 managed effective enabled, gives Consumed 6 against a
        /// TotalEffectiveEnabled of 8.
        /// </summary>
        public int Consumed { get { return ExternalEffectiveEnabled + ManagedEffectiveEnabled; } } 

        /// <summary>
        /// Subtracts only the managed effective enabled usage. For example, a limit of 10 with 4
        /// gives 6.
        /// </summary>
        public int GetExternalLeft(int limit) { return limit - ManagedEffectiveEnabled; }
    }
}
