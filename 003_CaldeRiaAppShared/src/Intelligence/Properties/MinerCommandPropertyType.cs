/*
 * Miner command kinds, covering process control, pool changes, API, remote and admin commands,
 * software cleanup and key sending.
 */
namespace CaldeRia.App.Shared.Intelligence.Properties
{
    public enum MinerCommandPropertyType
    {
        Start,
        Stop,
        Restart,
        Reboot,
        ChangeSinglePool,
        ChangeGroupPool,
        ApiCommand,
        RemoteCommand,
        RemoteAdminCommand,
        CleanupSoftware,
        SendKeys,
        Shutdown
    }
}
