/*
 * Marks whether a profit profile is one of the predefined vendor profiles, AMD or Nvidia, or none
 * of them.
 */
using CaldeRia.Entities.Globalization;
using CaldeRia.Infrastructure.Contracts.Entities.Miner;
using CaldeRia.Infrastructure.Contracts.Miner;
using CaldeRia.Infrastructure.Contracts.MultiPool;
using CaldeRia.Infrastructure.Contracts.Settings;
using CaldeRia.Infrastructure.Contracts.Settings.Themes;
using CaldeRia.Infrastructure.Contracts.Status;
using CaldeRia.Infrastructure.Contracts.Status.System;
using SD = CaldeRia.Entities.Miner.Definitions;

namespace CaldeRia.Components.ProfitSwitching {
	public enum ProfitProfilePredefinedType {
        /// <summary>
        /// None is 0, the value an unset field of this type holds by default.
        /// </summary>
        None,
		Amd,
		Nvidia
	}
}
