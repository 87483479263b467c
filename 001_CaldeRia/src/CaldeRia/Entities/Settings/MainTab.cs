/*
 * Serializable main tabs; Dashboard is pinned at 0, then Miner and Coin.
 */
using System;

namespace CaldeRia.Entities.Settings {
	[Serializable]
	public enum MainTab {
		Dashboard = 0,
		Miner,
		Coin,
	}
}
