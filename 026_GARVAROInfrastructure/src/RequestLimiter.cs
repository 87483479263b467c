/*
 * Counts calls to CanContinue against a daily cap, an hourly cap and an optional ten-minute cap,
 * using local-time string keys to detect when each window rolls over. Each call first compares the
 * freshly built keys with the stored ones and zeroes any counter whose key changed. It then
 * increments and tests the counters from day down to ten minutes. GetLimitsInfo reports the stored
 * keys and counters.
 */
using System;

namespace GARVARO.Infrastructure
{
    public class RequestLimiter
    {
        int per10mCount = 0;
        int maxCountPerMinute;
        int perHourCount = 0;
        int totalCountPerDay = 0;
        int maxCountPerHour;
        int maxCountPerDay;

        string currentKeyHour = string.Empty;
        string currentKeyDay = string.Empty;
        string currentKey10m = string.Empty;    //=Year + Month + Day + Hour + Minute(cut on 10 minutes)
        //********************************************************************************
        public RequestLimiter(int maxPerHour, int maxPerDay)
        {
            maxCountPerHour = maxPerHour;
            maxCountPerDay = maxPerDay;
        }
        //********************************************************************************
        public RequestLimiter(int maxPer10m, int maxPerHour, int maxPerDay)
        {
            maxCountPerMinute = maxPer10m;
            maxCountPerHour = maxPerHour;
            maxCountPerDay = maxPerDay;
        }
        //********************************************************************************
        public bool CanContinue()
        {
            // This variable holds the day key, not an hour key.
            var loc_keyHour = GetCurrentKeyDay();
            if (loc_keyHour != currentKeyDay)
            {
                currentKeyDay = loc_keyHour;
                totalCountPerDay = 0;
            }

            var loc_keyCurrent = GetCurrentKeyHour();
            if (loc_keyCurrent != currentKeyHour)
            {
                currentKeyHour = loc_keyCurrent;
                perHourCount = 0;
            }

            var loc_key10m = GetCurrentKeyMinute();
            if (loc_key10m != currentKey10m)
            {
                currentKey10m = loc_key10m;
                per10mCount = 0;
            }

            // Counters are incremented before the test, so a rejected call still uses up the
            // window. A call rejected by the day cap returns before the hour and ten-minute
            // counters move. Example with maxPerDay 3: the fourth call of the day brings the count
            // to 4 and returns false.
            totalCountPerDay++;
            if (totalCountPerDay > maxCountPerDay) return false;

            perHourCount++;
            if (perHourCount > maxCountPerHour) return false;

            // Short-circuiting skips the increment when the cap is 0 or less, so per10mCount then
            // stays 0.
            if (maxCountPerMinute > 0 && ++per10mCount > maxCountPerMinute) return false;

            return true;
        }
        //********************************************************************************
        string GetCurrentKeyDay()
        {
            return DateTime.Now.Year + string.Format("{0:00}", DateTime.Now.Month) + string.Format("{0:00}", DateTime.Now.Day);
        }
        //********************************************************************************
        string GetCurrentKeyHour()
        {
            return DateTime.Now.Year + string.Format("{0:00}", DateTime.Now.Month) + string.Format("{0:00}", DateTime.Now.Day) + string.Format("{0:00}", DateTime.Now.Hour);
        }
        //********************************************************************************
        string GetCurrentKeyMinute()
        {
            // Integer division puts the minute into one of six slots: minute 37 gives 3, formatted
            // as "03", so minutes 30 to 39 share a key.
            var min = DateTime.Now.Minute / 10;
            return DateTime.Now.Year + string.Format("{0:00}", DateTime.Now.Month) + string.Format("{0:00}", DateTime.Now.Day) + string.Format("{0:00}", DateTime.Now.Hour) + string.Format("{0:00}", min);
        }
        //********************************************************************************
        public string GetLimitsInfo()
        {
            // Format is "key : count" for the ten-minute, hour and day windows, separated by
            // commas.
            return currentKey10m + " : " + per10mCount.ToString() + ", " + currentKeyHour + " : " + perHourCount.ToString() + ", " + currentKeyDay + " : " + totalCountPerDay.ToString();
        }
    }
}
