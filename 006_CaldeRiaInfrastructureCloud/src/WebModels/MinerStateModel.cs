/*
 * Gives the miner states, numbered implicitly from Disconnected = 0 to Idle = 18.
 */
namespace CaldeRia.Infrastructure.Cloud.WebModels
{
    public enum MinerStateModel
    {
		/// <summary>
		/// Inserting a member here shifts every later number, such as Idle = 18.
		/// </summary>
		Disconnected = 0,
		Stopped,
		Starting,
		Mining,
		Stopping,
		Connected,
		Enabled,
		Disabled,
		NoLicense,
		AuthenticationFailure,
		ServiceOffline,
		Removed,
		SickDevice,
		DeadDevice,
		Paused,
		Connecting,
		Standby,
		Failed,
		Idle,
	}
}
