using CaldeRia.Infrastructure.Contracts.Clocking;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Service.Core.Components;
using CaldeRia.Service.Core.Settings;
using GARVARO.Infrastructure;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

/// <summary>
/// Manages clocking for a miner: applies the start clocking profile, the delayed clocking profile
/// and the stop clocking profile.
/// </summary>
internal sealed class MinerClockingController
{
    MinerHandle parent;

    bool useDelayClockingProfile;
    int delayClockingProfile;
    ClockingProfileType delayClockingProfileType;

    bool useStopClockingProfile;
    int stopClockingProfile;
    ClockingProfileType stopClockingProfileType;

    public MinerClockingController(MinerHandle parent)
    {
        this.parent = parent;
    }


    private bool MinerUseDelayClocking()
    {
        return useDelayClockingProfile;
    }

    private void SetMinerUseDelayClocking(bool value)
    {
        useDelayClockingProfile = value;
    }

    private int MinerClockingDelayID()
    {
        return delayClockingProfile;
    }

    private void SetMinerClockingDelayID(int value)
    {
        this.delayClockingProfile = value;
    }

    private ClockingProfileType MinerClockingDelayType()
    {
        return delayClockingProfileType;
    }

    private void SetMinerClockingDelayType(ClockingProfileType value)
    {
        this.delayClockingProfileType = value;
    }


    private bool MinerUseStopClocking()
    {
        return useStopClockingProfile;
    }

    private void SetMinerUseStopClocking(bool value)
    {
        useStopClockingProfile = value;
    }

    private int MinerStopClockingID()
    {
        return stopClockingProfile;
    }

    private void SetMinerClockingStopID(int value)
    {
        this.stopClockingProfile = value;
    }

    private ClockingProfileType MinerClockingStopType()
    {
        return stopClockingProfileType;
    }

    private void SetMinerClockingStopType(ClockingProfileType value)
    {
        this.stopClockingProfileType = value;
    }


    private ManagedMiner GetMiner()
    {
        return parent.GetBaseMiner();
    }

    private void WaitAfterClockSet()
    {

        // PauseAfterClocking is in seconds: 3 gives a 3000 ms blocking sleep. Zero or a negative
        // value skips the pause.
        if (PersistentConfig<ServiceData>.Data.MinerSettings.GlobalMinerSettings.PauseAfterClocking > 0)
        {
            System.Threading.Thread.Sleep(PersistentConfig<ServiceData>.Data.MinerSettings.GlobalMinerSettings.PauseAfterClocking * 1000);
        }
    }


    /// <summary>
    /// Null means every GPU, either because the miner selects all or because no list is set.
    /// Otherwise a new list is built from the selection, so the caller gets its own list.
    /// </summary>
    private List<int> GetCurrentGpuSelection()
    {
        var miner = GetMiner();

        if (miner.GpuSelectionType == CaldeRia.Infrastructure.Contracts.GPU.MinerGpuSelectionType.All || miner.GpuSelectionList == null)
        {
            return null;
        }
        else
        {
            return new List<int>(miner.GpuSelectionList);
        }

    }

    public void ApplyStartProfile()
    {
        // Snapshot the delay and stop settings now; for a managed profit miner, CheckDelayed and
        // ApplyStopProfile read this snapshot rather than the miner's current values. Other miners
        // always read the live values.
        SetMinerUseDelayClocking(GetMiner().UseDelayClockingProfile);
        SetMinerClockingDelayID(GetMiner().DelayClockingProfile);
        SetMinerClockingDelayType(GetMiner().DelayClockingProfileType);

        SetMinerUseStopClocking(GetMiner().UseStopClockingProfile);
        SetMinerClockingStopID(GetMiner().StopClockingProfile);
        SetMinerClockingStopType(GetMiner().StopClockingProfileType);

        // The start profile itself is read live and is not stored here.
        if (GetMiner().UseStartClockingProfile)
        {
            var startProfile = CoreContext.Instance.ClockingController.GetClockingProfile(GetMiner().StartClockingProfileType, GetMiner().StartClockingProfile);
            if (startProfile != null)
            {
                parent.PrintLine("Applying clocking profile " + GetMiner().StartClockingProfile.ToString() + " (" + startProfile.GetDescription() + ") for Stop profile " + stopClockingProfile.ToString() + " Type " + stopClockingProfileType.ToString() + " IsCombined: " + useStopClockingProfile.ToString() + " IsLocked: ", LogLevel.Info, true);

                // The clock change runs in the background and is not awaited. The pause below only
                // delays this thread, so it does not wait for the change to finish.
                Task.Run(() => { return CoreContext.Instance.ClockingController.SetClockingSettingsOnMiner(startProfile, GetCurrentGpuSelection(), false); });

                WaitAfterClockSet();

            }
            else
            {
                parent.PrintLine("Fatal error: Could not find clocking profile " + GetMiner().StartClockingProfile.ToString() + " Type " + GetMiner().StartClockingProfileType.ToString(), LogLevel.Info, true);

                PrintAllClockProfiles();
            }
        }
        else if (GetMiner().UseStopClockingProfile)
        {
            parent.PrintLine("Not using start clocking marked Profile " + stopClockingProfile.ToString() + " Type " + stopClockingProfileType.ToString() + ".", LogLevel.Info, true);
        }
    }

    private int ApplyDelayedClockingSeconds()
    {
        return PersistentConfig<ServiceData>.Data.MinerSettings.GlobalMinerSettings.ApplyDelayedClockingSeconds;
    }
    /// <summary>
    /// The miner ID is captured now, so the check later uses the miner that was active when
    /// scheduling happened.
    /// </summary>
    public void ScheduleDelayedApply()
    {
        int id = GetMiner().ID;
        // ApplyDelayedClockingSeconds is in seconds: 60 gives a 60000 ms delay. Nothing cancels
        // this task, so the check always runs once the delay ends.
        Task.Delay(ApplyDelayedClockingSeconds() * 1000).ContinueWith((t) =>
          {
              CheckDelayed(id);
          });
    }

    /// <summary>
    /// Runs on a continuation thread after the delay. If the miner has run for less than the delay
    /// minus 5 seconds, nothing is applied.
    /// </summary>
    private void CheckDelayed(int id)
    {
        int secondsSinceStart = PersistentConfig<ServiceData>.Data.ActiveMinerStore.GetSecondsSinceStart(id);
        // A managed profit miner uses the flag captured by ApplyStartProfile. Other miners use the
        // miner's current setting.
        if (GetMiner().IsManagedProfitMiner() ? MinerUseDelayClocking() : GetMiner().UseDelayClockingProfile)
        {
            // 5 seconds spare time, since timer can sometimes lead to earlier calls
            if (secondsSinceStart >= ApplyDelayedClockingSeconds() - 5)
            {
                int delayClockingID = GetMiner().IsManagedProfitMiner() ? MinerClockingDelayID() : GetMiner().DelayClockingProfile;
                ClockingProfileType delayClockingType = GetMiner().IsManagedProfitMiner() ? MinerClockingDelayType() : GetMiner().DelayClockingProfileType;

                var delayedClockingProfile = CoreContext.Instance.ClockingController.GetClockingProfile(delayClockingType, delayClockingID);
                if (delayedClockingProfile != null)
                {
                    parent.PrintLine("Executing delayed clocking profile " + delayClockingID.ToString() + " Type " + delayClockingType.ToString()+" (" + delayedClockingProfile.GetDescription()+") - IsCombined: "+ GetMiner().IsManagedProfitMiner().ToString(), LogLevel.Info, true);

                    Task.Run(() => { return CoreContext.Instance.ClockingController.SetClockingSettingsOnMiner(delayedClockingProfile, GetCurrentGpuSelection(), false); });
                }
                else
                {
                    parent.PrintLine("Fatal error: Could not find clocking profile " + delayClockingID.ToString() + " Type " + delayClockingType.ToString(), LogLevel.Info, true);

                    PrintAllClockProfiles();
                }
            }
            else
            {
                // Logs the full delay, although the comparison above uses the delay minus 5
                // seconds: with 60, a miner running 56 seconds still applies.
                Logger.LogMessage("[ClockingManager] Seconds since mining start " + secondsSinceStart.ToString()+" is less than "+ApplyDelayedClockingSeconds().ToString()+". Skipping delayed clock.");
            }
        }

    }

    /// <summary>
    /// Any reset runs synchronously before the stop profile, so the reset always comes first.
    /// </summary>
    public void ApplyStopProfile()
    {
        bool isCombined = GetMiner().IsManagedProfitMiner() ? MinerUseStopClocking() : GetMiner().UseStopClockingProfile;
        int stopClockingID = GetMiner().IsManagedProfitMiner() ? MinerStopClockingID() : GetMiner().StopClockingProfile;
        ClockingProfileType stopClockingType = GetMiner().IsManagedProfitMiner() ? MinerClockingStopType() : GetMiner().StopClockingProfileType;


        // The reset reapplies the start profile with the last argument set to true. It is skipped
        // quietly when the start profile cannot be found.
        if (PersistentConfig<ServiceData>.Data.MinerSettings.GlobalMinerSettings.AutoResetClocking && GetMiner().UseStartClockingProfile)
        {
            Logger.LogMessage("Resetting init clocks");

            var resetProfile = CoreContext.Instance.ClockingController.GetClockingProfile(GetMiner().StartClockingProfileType, GetMiner().StartClockingProfile);

            if (resetProfile != null)
            {
                CoreContext.Instance.ClockingController.SetClockingSettingsOnMiner(resetProfile, GetCurrentGpuSelection(), true);
            }

        }

        if (isCombined)
        {
            var profile = CoreContext.Instance.ClockingController.GetClockingProfile(stopClockingType, stopClockingID);
            if (profile != null)
            {
                parent.PrintLine("Executing stop clocking profile " + stopClockingID.ToString() + " Type " + stopClockingType.ToString() + " (" + profile.GetDescription() + ") - IsCombined: " + GetMiner().IsManagedProfitMiner().ToString(), LogLevel.Info, true);

                // Like the start profile, this runs in the background. WaitAfterClockSet blocks
                // the caller but does not await it.
                Task.Run(() => { return CoreContext.Instance.ClockingController.SetClockingSettingsOnMiner(profile, GetCurrentGpuSelection(), false); });

                WaitAfterClockSet();
            }
            else
            {
                parent.PrintLine("Fatal error: Could not find clocking profile " + stopClockingID.ToString() + " Type " + stopClockingType.ToString(), LogLevel.Info, true);

                PrintAllClockProfiles();
            }
        }

    }

    /// <summary>
    /// Prints all clocking profiles and clocking groups
    /// </summary>
    private void PrintAllClockProfiles()
    {
        foreach (var cl in PersistentConfig<ServiceData>.Data.MinerSettings.ClockingProfileList)
        {

            // When CommandList is null, the count part of the line is empty.
            parent.PrintLine("Clocking profile Id " + cl.ID.ToString() + " (" + cl.GetDescription() + ") CommandListCount: " + cl.CommandList?.Count.ToString(), LogLevel.Info, true);
        }
        foreach (var cl in PersistentConfig<ServiceData>.Data.MinerSettings.ClockingGroupList)
        {

            parent.PrintLine("Clocking group Id " + cl.ID.ToString() + " (" + cl.GetDescription(), LogLevel.Info, true);
        }

    }
}
