/*
 * Scheduling enums for rule triggers. Days is a flag set with one bit per weekday, so a schedule
 * can hold any mix of days. DeviceTemperatureSource picks between a standard temperature reading
 * and a chip reading.
 */
using System;
using System.Diagnostics.Contracts;
using GARVARO.Infrastructure.Utils;
using CaldeRia.Entities.Miner;
using CaldeRia.Components.Miner.Misc;
using CaldeRia.Infrastructure.Entities.Miner;
using CaldeRia.Infrastructure.Contracts.Status;
using CaldeRia.Infrastructure.Contracts.Settings.Miner;
using CaldeRia.Infrastructure.Contracts.Miner;
using CIP = CaldeRia.Components.Intelligence.Properties;
using CG = CaldeRia.Components.Globalization;
using CTO = CaldeRia.Components.Intelligence.TreeObjects;
using SD = CaldeRia.Entities.Miner.Definitions;
using CaldeRia.Infrastructure.Contracts.Settings;
using GARVARO.Infrastructure;

namespace CaldeRia.Components.Intelligence.RuleTrigger {
	[Flags]
    public enum Days {
        None      = 0,
        Monday    = 1,
        Tuesday   = 2,
        Wednesday = 4,
        Thursday  = 8,
        Friday    = 16,
        Saturday  = 32,
        Sunday    = 64,
		/// <summary>
		/// Sum of all seven day bits, 1+2+4+8+16+32+64 = 127.
		/// </summary>
		All		= Monday | Tuesday | Wednesday | Thursday | Friday | Saturday | Sunday,
    }
    
	public enum DeviceTemperatureSource {
        Standard,
        Chip
    }
}
