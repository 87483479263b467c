using System;

namespace GARVARO.Infrastructure.Utils
{
    public static class Helper
    {
        private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary> Whole seconds since 1970-01-01 UTC. </summary>
        public static long ConvertToUnixTimestamp(DateTime date)
        {
            return (long)(date.ToUniversalTime() - UnixEpoch).TotalSeconds;
        }
    }
}
