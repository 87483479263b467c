/*
 * Result of a wallet update: not run, succeeded or failed.
 */
namespace CaldeRia.Components.Wallets {
	public enum UpdateResult {
		None,
		Success,
		Failed,
	}
}
