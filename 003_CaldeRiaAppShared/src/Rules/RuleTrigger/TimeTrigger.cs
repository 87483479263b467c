using System;
using System.Xml.Serialization;
using CaldeRia.Localization;

namespace CaldeRia.App.Shared.Rules.RuleTrigger
{
    /// <summary>
    /// Fires at a set hour of the chosen days (once per day), or every IntervalMinutes. When it
    /// fires it passes on every miner it is given.
    /// </summary>
    [Serializable]
    public class TimeTrigger : RuleTriggerBase
    {
        public TimeTrigger()
        {
            IntervalMinutes = 60;
            Days = Days.All;
        }

        public TimeTrigger(TimeTrigger copy)
        {
            this.ID = copy.ID;
            this.IsInterval = copy.IsInterval;
            this.IntervalMinutes = copy.IntervalMinutes;
            this.SpecificHours = copy.SpecificHours;
            this.Days = copy.Days;
        }

        public bool IsInterval { get; set; }

        public int IntervalMinutes { get; set; }

        /// <summary>
        /// Hour of the local day (0-23) at which the trigger fires.
        /// </summary>
        public int SpecificHours { get; set; }

        public Days Days { get; set; }

        /// <summary>
        /// When the trigger last fired; kept in memory only.
        /// </summary>
        [XmlIgnore]
        public DateTime LastTriggeredUtc { get; set; } = DateTime.MinValue;

        public override object Clone()
        {
            return new TimeTrigger(this);
        }

        public override string GetDescription()
        {
            if (IsInterval)
            {
                return Loc.GetStringParam("TimeTriggerInterval", IntervalMinutes);
            }
            return Loc.GetStringParam("TimeTriggerSpecificHours", SpecificHours.ToString("00") + ":00");
        }

        public override TriggeredMinerList Check(TriggeredMinerList inputList)
        {
            DateTime nowUtc = DateTime.UtcNow;
            bool fire;

            if (IsInterval)
            {
                fire = nowUtc >= LastTriggeredUtc.AddMinutes(Math.Max(1, IntervalMinutes));
            }
            else
            {
                DateTime now = nowUtc.ToLocalTime();
                fire = now.Hour == SpecificHours && IsDaySelected(now.DayOfWeek)
                    && (LastTriggeredUtc == DateTime.MinValue || LastTriggeredUtc.ToLocalTime().Date != now.Date);
            }

            if (!fire)
            {
                return new TriggeredMinerList();
            }

            LastTriggeredUtc = nowUtc;
            return new TriggeredMinerList(inputList);
        }

        public override void RestoreStateFrom(RuleTriggerBase original)
        {
            TimeTrigger trigger = original as TimeTrigger;
            if (trigger != null)
            {
                this.LastTriggeredUtc = trigger.LastTriggeredUtc;
            }
        }

        private bool IsDaySelected(DayOfWeek dayOfWeek)
        {
            switch (dayOfWeek)
            {
                case DayOfWeek.Monday: return Days.HasFlag(Days.Monday);
                case DayOfWeek.Tuesday: return Days.HasFlag(Days.Tuesday);
                case DayOfWeek.Wednesday: return Days.HasFlag(Days.Wednesday);
                case DayOfWeek.Thursday: return Days.HasFlag(Days.Thursday);
                case DayOfWeek.Friday: return Days.HasFlag(Days.Friday);
                case DayOfWeek.Saturday: return Days.HasFlag(Days.Saturday);
                default: return Days.HasFlag(Days.Sunday);
            }
        }
    }
}
