/*
 * Responds only to notification events. Check always returns an empty list, while
 * CheckEventTriggers passes the given miners through when the event type is one of the enabled
 * kinds. Both acknowledge and clear are enabled by default.
 */
using CaldeRia.Infrastructure.Contracts.Miner;
using System;
using System.Collections.Generic;
using CaldeRia.App.Shared.Intelligence.Rules;
using CaldeRia.App.Shared.Rules;

namespace CaldeRia.Components.Intelligence.RuleTrigger
{
    [Serializable]
    public class OnNotificationOperationTrigger:RuleTriggerBase
    {
  public OnNotificationOperationTrigger()
        {
      TriggerAcknowledge = true;
      TriggerClear = true;
        }

        public Boolean TriggerAcknowledge { get; set; }

        public Boolean TriggerClear { get; set; }

        public override string GetDescription()
        {
            return Lang.Pop_up_notification_is_Acknowledged_or_Cleared;
        }

        public override object Clone()
        {
            return new OnNotificationOperationTrigger
            {
                TriggerAcknowledge=this.TriggerAcknowledge,
                TriggerClear=this.TriggerClear
            };
        }

        public override TriggeredMinerList Check(TriggeredMinerList minerList)
        {
            TriggeredMinerList triggerList = new TriggeredMinerList();

            return triggerList;
        }

        public override void RuleTriggered(TriggeredMinerList triggeredMinerList)
        {
            
        }

        public override TriggeredMinerList CheckEventTriggers(TriggeredMinerList minerList, EventTriggerType eventTriggerType)
        {
            // Example: with TriggerClear off, a NotificationClear event returns an empty list,
            // while NotificationAcknowledge still returns the input.
            if ((TriggerAcknowledge && eventTriggerType == EventTriggerType.NotificationAcknowledge) ||
                (TriggerClear && eventTriggerType == EventTriggerType.NotificationClear))
            {
                // The same list instance is returned, not a copy.
                return minerList;
            }

            return new TriggeredMinerList();
        }
    }
}
