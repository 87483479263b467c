/*
 * Miner commands: start, stop, restart, reboot, pool changes, API and remote commands.
 */
namespace CaldeRia.Components.Intelligence.Properties {
	public enum MinerCommandPropertyType {
		Start,
		Stop,
		Restart,
		Reboot,
		ChangeSinglePool,
		ChangeGroupPool,
        ApiCommand,
        RemoteCommand,
	}

}
