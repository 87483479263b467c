/*
 * Turns a number of seconds into short localized uptime text, choosing the layout by the largest
 * nonzero unit.
 */
using System;
using CaldeRia.Localization;

namespace CaldeRia.Infrastructure.Components
{
    public class Uptime
    {
        private int seconds;
        public Uptime(int seconds)
        {
            this.seconds = seconds;
        }

        /// <summary>
        /// Seconds are left out, and days are shown only once at least one full day has passed.
        /// Example: 90061 s is 1 day, 1 h, 1 min and 1 s, so the day layout gets 1, 1, 1.
        /// </summary>
        public string ShortFormat
        {
            get
            {
                TimeSpan ts = TimeSpan.FromSeconds(this.seconds);
                if (ts.Days > 0)
                {
                    return string.Format(LocStr.ParamShortDaysTime, ts.Days, ts.Hours, ts.Minutes);
                }
                return string.Format(LocStr.ParamShortTime, ts.Hours, ts.Minutes);
            }
        }

        /// <summary>
        /// Like ShortFormat, but below one day it includes seconds and below one hour it drops
        /// hours. For example, 3725 s gives hours 1, minutes 2, seconds 5, and 125 s gives minutes
        /// 2, seconds 5.
        /// </summary>
        public string ShortFormatInclSeconds
        {
            get
            {
                TimeSpan ts = TimeSpan.FromSeconds(this.seconds);
                if (ts.Days > 0)
                {
                    return string.Format(LocStr.ParamShortDaysTime, ts.Days, ts.Hours, ts.Minutes);
                }
                if (ts.Hours > 0)
                {
                    return string.Format(LocStr.ParamHourMinSec, ts.Hours, ts.Minutes, ts.Seconds);
                }
                return string.Format(LocStr.ParamMinSec, ts.Minutes, ts.Seconds);
            }
        }
    }
}
