/*
 * Serializable temperature display modes Max, Avg and All. Each carries a System.ComponentModel
 * Description equal to its name.
 */
using GARVARO.Infrastructure.Utils;
using System;
using System.ComponentModel;
using CaldeRia.Components.Miner.Misc;
using CaldeRia.Components.ProfitSwitching;
using CaldeRia.Components.Security;
using CaldeRia.Entities.Account;
using CaldeRia.Entities.Banner;
using CaldeRia.Entities.Logging;
using CaldeRia.Infrastructure;
using CaldeRia.Infrastructure.Components;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.Status;
using CaldeRia.Infrastructure.Contracts.Status.System;

namespace CaldeRia.Entities.Settings {
	[Serializable]
	public enum TemperatureMode {
		/// <summary>
		/// Values are 0, 1 and 2 in declaration order; reordering the members changes which value
		/// each name stands for.
		/// </summary>
		[Description("Max")] Max,
		[Description("Avg")] Avg, 
		[Description("All")] All, 
	}
}
