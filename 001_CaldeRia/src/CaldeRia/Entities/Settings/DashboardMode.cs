/*
 * Serializable dashboard styles, Graph or Dark Tables, each with a Description label.
 */
using System;

namespace CaldeRia.Entities.Settings { 

	[Serializable]
	public enum DashboardMode {
		[System.ComponentModel.Description("Graph")] Graph,
		[System.ComponentModel.Description("Dark Tables")] DarkTables
	}
}
