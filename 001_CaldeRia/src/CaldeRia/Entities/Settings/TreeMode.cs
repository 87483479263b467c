/*
 * Serializable tree layout styles: Full, Compact or Tile.
 */
using System;

namespace CaldeRia.Entities.Settings {

	[Serializable]
	public enum TreeMode {
		Full,
        Compact,
        Tile,
    }
}
