/*
 * Event triggers as [Flags] bit values, so they can be combined with |. None (0) means no trigger.
 */
using System;

namespace CaldeRia.App.Shared.Intelligence.Rules
{
    [Flags]
    public enum EventTriggerType
    {
        None = 0,
        NotificationAcknowledge = 1,
        NotificationClear = 2,
        ProcessFailedStart = 4,
        ProcessNotRunning = 8,
        ProcessNotRunningMultipleFailures = 16
    }
}
