/*
 * Declares the license-accounting contract for miners. It counts firmware and managed-license
 * usage and decides whether more managed or external miners may be added or a miner re-enabled. It
 * also checks or enforces the miner limit, optionally forcing miners off and showing a warning
 * dialog by default.
 */
using System.Collections.Generic;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Status;

namespace CaldeRia.App.Shared.Application.License
{
    public interface ILicenseManager
    {
        int CaldeRiaFirmwareCount();

        int CaldeRiaFirmwareLicenseConfirmedCount();

        bool CanAddMoreExternalMiners();

        bool CanAddMoreManagedMiners();

        bool CanReEnableMiner(MinerBase miner);

        bool CheckMinerLimitExceeded(bool forceDisable, bool showWarningDialog = true);

        /// <summary>
        /// This overload also takes counts of managed and external miners to be added, so the limit
        /// can be tested before adding them.
        /// </summary>
        bool CheckMinerLimitExceeded(int addManagedCount, int addExternalCount, bool forceDisable, bool showWarningDialog = true);

        // ReSharper disable once InconsistentNaming
        int CountEffectiveManagedLicenseUsage(List<ManagedMiner> managedList);

        void DisableMostMiners();

        // ReSharper disable once InconsistentNaming
        int FirmwareLicenseMinerCount();

        MinerCount GetCurrentMinerCount();

        int GetLicenseUsageCount();

        // ReSharper disable once InconsistentNaming
        bool IsOnManagedMinerLimit();

        bool ProcessExternalMinerStatus(ExternalMiner externalMiner, StatusUpdate status);

        // ReSharper disable once InconsistentNaming
        int VnishFirmwareCount();
    }
}
