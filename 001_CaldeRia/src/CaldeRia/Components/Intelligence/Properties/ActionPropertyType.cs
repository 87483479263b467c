/*
 * Serializable list of rule action kinds. Each member has an explicit number from 0 to 20, so
 * reordering the members leaves their stored values unchanged. A new member needs the next free
 * number.
 */
using System;

namespace CaldeRia.Components.Intelligence.Properties {
	[Serializable]
	public enum ActionPropertyType {
		Alarm         = 0,
		Mail          = 1,
		Sms           = 2,
		Telegram      = 3,
		Webhook       = 4,
		Popup         = 5,
		Log           = 6,
		Execute       = 7,
		Notification  = 8,
		Wait          = 9,
        MinerCommand  = 10,
        DeviceCommand = 11,
        Script        = 12,
        SshCommand    = 13,
        AntminerCommand     =  14,
        AntminerDefaultPool =  15,
        AntminerApi         =  16,
        HighlightCommand    =  17,
        ProfitSwitching     =  18,
        ApplyTemplate       =  19,
        ApplyProfitProfile  =  20,
    }

}
