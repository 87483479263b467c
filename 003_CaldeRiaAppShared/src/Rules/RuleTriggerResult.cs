using System.Collections.Generic;

namespace CaldeRia.App.Shared.Rules
{
    /// <summary>
    /// Outcome of a dry run of a rule's triggers: one entry per trigger, and the number of miners
    /// the whole rule would act on.
    /// </summary>
    public class RuleTriggerResult : List<RuleTriggerResult.TriggerResult>
    {
        public int TotalCount { get; set; }

        public class TriggerResult
        {
            public TriggerResult(int triggerId, int count, string text, bool triggered)
            {
                this.TriggerId = triggerId;
                this.Count = count;
                this.Text = text;
                this.Triggered = triggered;
            }

            public int TriggerId { get; }

            /// <summary>
            /// Miners that passed this trigger.
            /// </summary>
            public int Count { get; }

            public string Text { get; }

            public bool Triggered { get; }
        }
    }
}
