/*
 * Flag set of event triggers; each value is its own bit, so triggers combine with bitwise OR.
 */
using System;

namespace CaldeRia.Components.Intelligence {
	[Flags]
	public enum EventTriggerType {
		None = 0,                         
		NotificationAcknowledge = 1,      
		NotificationClear = 2,            
		ProcessFailedStart = 4,           
		ProcessNotRunning = 8,            
		ProcessNotRunningMultipleFailures=16,

	}

}
