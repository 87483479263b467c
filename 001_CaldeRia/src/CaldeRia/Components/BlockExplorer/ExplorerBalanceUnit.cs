/*
 * Selects the unit for block-explorer balances: standard units or satoshi.
 */
namespace CaldeRia.Components.BlockExplorer {
	public enum ExplorerBalanceUnit {
		Standard,
		Satoshi
	}
}
